/*
 * Modal that confirms buying the premium world event crate, priced through GameMetadata for its
 * sale type. Show stores two static callbacks and displays the menu only once. Awake registers the
 * instance, sets the price and starts the slide-in, and taps are ignored until that animation
 * ends. Each instance accepts one tap: purchase invokes the stored callbacks, and close plays a
 * sound and slides out before Close.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Data;

public class WorldEventShop_Purchase_PremiumCrate : UI_Menu
{
    public static WorldEventShop_Purchase_PremiumCrate ActiveInstance;

    public GameObject Background;
    public GameObject Content;

    public LocalizedText PurchaseCost;

    /// <summary>
    /// These are static so Show can store them before the menu exists; a Show call while a menu is
    /// open returns early and keeps the earlier pair.
    /// </summary>
    private static System.Action PurchaseCompletionCallback;
    private static System.Action PurchaseFailedCallback;
    /// <summary>
    /// Set by the first accepted tap on either button; after that, both tap handlers return at
    /// once.
    /// </summary>
    private bool HasSelected;

    private bool isReady;

    public static void Show(System.Action purchaseCompletionCallback = null, System.Action purchaseFailedCallback = null)
    {
        if (ActiveInstance != null)
        {
            return;
        }

        PurchaseCompletionCallback = purchaseCompletionCallback;
        PurchaseFailedCallback = purchaseFailedCallback;

        UI_Menu.Display("WorldEventShop_Purchase_PremiumCrate", false);
    }

    public static void Hide()
    {
        if (ActiveInstance == null)
        {
            return;
        }

        ActiveInstance.Close();
    }

    protected override void Awake()
    {
        base.Awake();
        ActiveInstance = this;

        int cost = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.ShopItemHeart_EventStorePremium, 250);
        PurchaseCost.SetText(cost.ToString());

        DisplayUtils.SetUIObjectOpacity(Background, 0);
        // The menu starts fully transparent, with the content two screen heights above its rest
        // position, which is where OpenSequence animates from.
        Content.transform.localPosition = Vector3.up * Screen.height * 2;


        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        this.isReady = false;

        LeanTween.alpha(Background.gameObject, 0.75F, 0.25F);
        // The content starts moving 0.2 s in, while the 0.25 s fade is still running; taps are
        // accepted after about 0.5 s.
        yield return new WaitForSeconds(0.2F);

        LeanTween.moveLocal(Content, Vector3.zero, 0.3F).setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(0.3F);

        this.isReady = true;
    }

    private IEnumerator CloseSequence()
    {
        this.isReady = false;

        // Reverses the opening: the content slides two screen heights down, the fade starts at 0.2
        // s and ends by 0.45 s, and Close runs at 0.5 s.
        LeanTween.moveLocal(Content, Vector3.up * Screen.height * -2, 0.3F).setEase(LeanTweenType.easeInQuad);
        yield return new WaitForSeconds(0.2F);

        LeanTween.alpha(Background.gameObject, 0.0F, 0.25F);
        yield return new WaitForSeconds(0.3F);

        Close();
    }

    public void OnPurchaseTapped()
    {
        if (!this.isReady)
        {
            return;
        }

        if (this.HasSelected)
        {
            return;
        }
        this.HasSelected = true;

        if (PurchaseCompletionCallback != null)
        {
            PurchaseCompletionCallback();
        }

        if (PurchaseFailedCallback != null)
        {
            PurchaseFailedCallback();
        }
    }

    public void OnCloseTapped()
    {
        if (!this.isReady)
        {
            return;
        }

        if (this.HasSelected)
        {
            return;
        }
        this.HasSelected = true;

        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        StartCoroutine(CloseSequence());
    }
}
