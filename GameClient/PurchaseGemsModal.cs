/*
 * A modal that offers the cheapest real-money gem product covering a requested quantity, or points
 * to the shop when no product does. Show clamps the quantity to at least 1 and stores it with
 * three optional callbacks in static fields, then creates the UI. Init picks the product and fills
 * the labels. A "purchase" press starts the in-app purchase, whose result handlers report to the
 * caller and close the modal. "closeButton" calls the cancel callback and closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using Data = TorlaNex.MightAndMayhem.Client.Data;

public class PurchaseGemsModal : iManager
{
    public GameObject Background;
    public GameObject Content;
    public UILabel Description;
    public UILabel PurchaseCost;
    public UISprite Icon;

    private static System.Action<Data.OrderStatus> purchaseCompletionCallback;
    private static System.Action<int> purchaseFailedCallback;
    private static System.Action purchaseCanceledCallback;

    static int cachedQuantity = 0;
    public static void Show(int quantity, System.Action<Data.OrderStatus> completionCallback = null, System.Action<int> failedCallback = null, System.Action canceledCallback = null)
    {
        cachedQuantity = quantity < 1 ? 1 : quantity;
        // Every Show replaces all three callbacks, setting omitted ones to null, so a previous
        // caller's callbacks are not kept.
        PurchaseGemsModal.purchaseCompletionCallback = completionCallback;
        PurchaseGemsModal.purchaseFailedCallback = failedCallback;
        PurchaseGemsModal.purchaseCanceledCallback = canceledCallback;

        DisplayUI("PurchaseGemsModal", -7.5f);
    }

    bool shopOverride = false;
    Data.ShopProduct selectedProduct;
    bool isReady;

    public override void Init()
    {
        base.Init();

        Data.ShopProduct product = null;
        // Products are checked in ascending price, and the first whose Value is at least the
        // quantity wins. For example, with a 100-gem product at 1 and a 500-gem product at 4, a
        // request for 120 picks the 500-gem one.
        foreach (var e in GameMetadata.ShopProducts.Values.OrderBy(o => o.Price).ToList())
        {
            if (e.Value >= cachedQuantity)
            {
                product = e;
                break;
            }
        }

        // With no covering product, selectedProduct stays null and the purchase button opens the
        // shop instead.
        if (product == null)
        {
            Description.text = "You need more ♥ to make that purchase. Get more in the shop!";
            PurchaseCost.text = "Goto Shop!";
            shopOverride = true;
        }
        else
        {
            this.selectedProduct = product;
            Icon.spriteName = product.IconID;
            Icon.MakePixelPerfect();

            // On special, both labels show the special price; the purchase itself passes only the
            // product ID.
            if (product.IsOnSpecial)
            {
                Description.text = "SPECIAL!\nBuy " + product.Description + "\nfor $" + product.SpecialPrice.ToString() + "?";
                PurchaseCost.text = "$" + product.SpecialPrice.ToString();
            }
            else
            {
                Description.text = "Buy " + product.Description + "\nfor $" + product.Price.ToString() + "?";
                PurchaseCost.text = "$" + product.Price.ToString();
            }
        }

        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        Content.transform.localPosition = Vector3.up * Screen.height * 2;

        StartCoroutine(OpenSequence());
    }

    IEnumerator OpenSequence()
    {
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.5f);
        yield return new WaitForSeconds(0.2f);

        TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc.to = Vector3.zero;
        tpc.from = Vector3.up * Screen.height * 2;

        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        isReady = false;

        TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc.to = Vector3.up * Screen.height * -2;
        tpc.from = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        yield return new WaitForSeconds(0.3f);  

        RemoveUI(_mID);
    }

    private void OnPurchaseCompleted(Data.OrderStatus order)
    {
        // Any status other than Fulfilled goes to the failed callback with the order's product ID.
        if (order.StatusCode == Data.OrderStatusCodes.Fulfilled)
        {
            SoundManager.ExecuteSoundEvent("OnPurchase");
            if (purchaseCompletionCallback != null)
                purchaseCompletionCallback.Invoke(order);
        }
        else
        {
            if (purchaseFailedCallback != null)
                purchaseFailedCallback.Invoke(order.ProductID);
        }

        // The modal closes whatever the outcome.
        StartCoroutine(CloseSequence());
    }

    private void OnPurchaseFailed(int productId)
    {
        if (purchaseFailedCallback != null)
            purchaseFailedCallback.Invoke(productId);

        StartCoroutine(CloseSequence());
    }

    public override void ButtonPressed(iButton button)
    {
        if (!isReady)
            return;

        switch (button._TYPE)
        {
            case "purchase":
                // Opening the shop leaves this modal open and still accepting presses.
                if (shopOverride)
                {
                    ShopMenu_Treasure.Show();
                }
                else
                    InAppBilling.PurchaseProduct(selectedProduct.ProductID, OnPurchaseCompleted, OnPurchaseFailed);

                break;

            case "closeButton":
                SoundManager.ExecuteSoundEvent("ModalMenuClick");

                if (purchaseCanceledCallback != null)
                    purchaseCanceledCallback();

                StartCoroutine(CloseSequence());
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
