/*
 * Shows a modal offering the cheapest shop product whose Value covers a requested amount, and buys
 * it or sends the player to the shop. Show stores the quantity and the caller's callbacks in
 * static fields before Display creates the menu, so Awake can read them to pick the product and
 * fill in the text. Taps are ignored until the open animation sets isReady. A purchase result, a
 * failure or a close tap runs the matching callback and then plays the close animation, which ends
 * in Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class ModalGemOffer : UI_Menu
{
    public GameObject Background;
    public GameObject Content;

    public LocalizedText Description;
    public LocalizedText PurchaseCost;
    public UnityEngine.UI.Image Icon;

    /// <summary>
    /// Static so Show can hand it to the Awake of the instance that Display creates; Show clamps it
    /// to at least 1, so 0 or a negative request becomes 1.
    /// </summary>
    static int cachedQuantity;
    static Action<OrderStatus> purchaseCompletionCallback = null;
    static Action<int> purchaseFailedCallback = null;
    static Action purchaseCanceledCallback = null;
    /// <summary>
    /// Set when no product covers the quantity; a purchase tap then opens the treasure shop instead
    /// of billing.
    /// </summary>
    bool shopOverride = false;
    ShopProduct selectedProduct;
    bool isReady = false;

    static ModalGemOffer ActiveInstance = null;

    public static void Show(int quantity, 
        Action<OrderStatus> completionCallback = null, 
        Action<int> failedCallback = null, 
        Action canceledCallback = null)
    {
        // Only one offer at a time: a Show while one is open is dropped, along with its quantity
        // and callbacks.
        if ( null != ActiveInstance )
            return;

        cachedQuantity = quantity < 1 ? 1 : quantity;
        purchaseCompletionCallback = completionCallback;
        purchaseFailedCallback = failedCallback;
        purchaseCanceledCallback = canceledCallback;

        Display("ModalGemOffer");
    }

    public static void Hide()
    {
        if ( null == ActiveInstance )
            return;

        ActiveInstance.Close();
    }

    protected override void Awake()
    {
        base.Awake();
        ActiveInstance = this;

        ShopProduct selectedProduct = null;
        // Sorting by ascending price makes the first product with Value at or above the quantity
        // the cheapest one that covers it; e.g. for a quantity of 120 and products worth 100, 500
        // and 1200 at rising prices, the 500 product is chosen.
        var orderedProducts = GameMetadata.ShopProducts.Values.ToList();
        orderedProducts.Sort((x, y) => x.Price.CompareTo(y.Price));

        foreach ( var product in orderedProducts )
        {
            if ( product.Value >= cachedQuantity )
            {
                selectedProduct = product;
                break;
            }
        }

        if ( null == selectedProduct )
        {
            Description.SetText( 2639 );
            PurchaseCost.SetText( 3268 );
            shopOverride = true;
        }
        else // product found 
        {
            // Only a found product reaches the field; the local of the same name shadows it during
            // the search, so with no match the field stays null and shopOverride guards its use.
            this.selectedProduct = selectedProduct;
            Icon.sprite = SpriteMap.GetSprite(selectedProduct.IconID);
            Icon.SetNativeSize();

            if ( selectedProduct.IsOnSale )
            {
                Description.SetText( 3269, 0, Localization.GetString(selectedProduct.DescriptionId), selectedProduct.LocalizedPrice_Sale );
                PurchaseCost.SetText( selectedProduct.LocalizedPrice_Sale );
            }
            else
            {
                Description.SetText( 3270, 0, Localization.GetString(selectedProduct.DescriptionId), selectedProduct.LocalizedPrice );
                PurchaseCost.SetText( selectedProduct.LocalizedPrice );
            }
        }

        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        // The content starts two screen heights above its resting place so OpenSequence can slide
        // it in from offscreen.
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);
        StartCoroutine( OpenSequence() );
    }

    IEnumerator OpenSequence()
    {
        // The background fades toward half opacity over 0.25 s; 0.2 s in, the content slides to
        // rest over 0.3 s, and isReady is set 0.5 s after the start, once both tweens have ended.
        isReady = false;

        LeanTween.alpha(Background.gameObject, 0.5f, 0.25f);
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(0.3f);
        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        isReady = false;

        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInQuad);
        yield return new WaitForSeconds(0.2f);
        LeanTween.alpha(Background.gameObject, 0f, 0.25f);
        yield return new WaitForSeconds(0.3f);
        Close();
    }

    void OnPurchaseCompleted(OrderStatus order)
    {
        Debug.LogFormat("On Purchase Completed" );
        // Only a FULFILLED status counts as success; any other status goes to the failed callback
        // with the order's product id, and both paths then close the modal.
        if ( order.StatusCode == OrderStatusCodes.FULFILLED )
        {
            SoundManager.ExecuteSoundEvent( "OnPurchase" );

            if ( null != purchaseCompletionCallback ) {
                Debug.LogFormat("invoking purchaseCompletionCallback" );
                purchaseCompletionCallback.Invoke( order );
            }
        }
        else
        {
            if ( null != purchaseFailedCallback)
                purchaseFailedCallback.Invoke( order.ProductID );
        }

        StartCoroutine( CloseSequence() );
    }

    void OnPurchaseFailed( int productId )
    {
        if ( null != purchaseFailedCallback )
            purchaseFailedCallback.Invoke( productId );

        StartCoroutine( CloseSequence() );
    }

    public void OnPurchaseTapped()
    {
        if ( !isReady )
            return;

        if ( shopOverride )
        {
            ShopMenu_Treasure.Show();
        }
        else
        {
            InAppBilling.PurchaseProduct( selectedProduct.ProductID, OnPurchaseCompleted, OnPurchaseFailed );
        }
    }

    public void OnCloseTapped()
    {
        if ( !isReady )
            return;

        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        if ( null != purchaseCanceledCallback )
            purchaseCanceledCallback.Invoke();

        StartCoroutine( CloseSequence() );
    }
}
