/*
 * Confirms a battle boost purchase of a chosen quantity, showing the boost's name, AP cost,
 * description, icon and adjusted gem price. Show validates the boost id and stores the id, amount
 * and both callbacks in static fields. Awake reads those fields when Display instantiates the
 * menu, so they must be set before Display runs. The purchase goes through
 * Account.PurchaseBattleBoost with success and failure handlers. Success plays a sound and runs
 * the completion callback, while both failure and a cancel tap run the failed callback, and every
 * exit slides the content out before Close.
 */
using UnityEngine;
using System.Collections;


public class ShopConfirmation_BattleBoost : UI_Menu
{
    public GameObject Background;
    public GameObject Content;
    public UnityEngine.UI.RawImage Graphic;
    public LocalizedText Title;
    public LocalizedText BoostName;
    public LocalizedText BoostAPCost;
    public LocalizedText BoostDescription;
    public LocalizedText PurchaseAmount;
    public LocalizedText PurchaseCost; 

    /// <summary>
    /// These fields are static because the values must pass from Show to the later Awake, and each
    /// new Show overwrites them.
    /// </summary>
    static int cachedPurchaseAmount;
    static int cachedBoostId;
    static System.Action cachedCompletionCallback;
    static System.Action cachedFailedCallback; 

    bool isReady; 

    public static ShopConfirmation_BattleBoost ActiveInstance;

    public static void Show(int boostId, int amountToPurchase, System.Action purchaseCompletionCallback = null, System.Action purchaseFailedCallback = null)
    {
        // A second Show while one is open is dropped, along with its callbacks.
        if (ActiveInstance != null)
        {
            return;
        }

        if (GameMetadata.BattleBoosts.ContainsKey(boostId) == false)
        {
            return;
        }

        cachedPurchaseAmount = amountToPurchase;
        cachedBoostId = boostId;
        cachedCompletionCallback = purchaseCompletionCallback;
        cachedFailedCallback = purchaseFailedCallback;

        Display("ShopConfirmation_BattleBoost", false);
    }

    public static void Hide()
    {
        // Do not call Close() here because it is Static and can be called at anytime. 
        // Don't want to accidentally close if this modal is not visible.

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

        TorlaNex.MightAndMayhem.Client.Data.BattleBoost boost = GameMetadata.BattleBoosts[cachedBoostId];

        // Picks one of two title texts depending on whether exactly one item is bought.
        Title.SetText(cachedPurchaseAmount == 1 ? 397 : 2679);
        BoostName.SetText(boost.NameId);
        BoostAPCost.SetText("{0} {1}", boost.APCost, Localization.GetString(Localization.CommonStrings.AP));
        BoostDescription.SetText(boost.DescriptionId);

        DisplayUtils.SetBattleBoostIcon(boost, Graphic, false, false);

        if (cachedPurchaseAmount == 1)
        {
            // A single item shows a blank space instead of a quantity, and other amounts show as
            // ^N, for example ^3.
            PurchaseAmount.SetText(" ");
        }
        else
        {
            PurchaseAmount.SetText("^{0}", cachedPurchaseAmount);
        }

        int cost = boost.PurchaseCost;

        // Five items are priced as four units before the bundle sale adjustments. With a unit cost
        // of 10, amount 5 gives 40, while amount 3 takes the other branch and gives 30.
        if (cachedPurchaseAmount == 5)
        {
            cost *= 4;

            // The adjustments apply in turn: first the one keyed by this boost's ID, then the one
            // keyed by 0, and each receives the previous result.
            cost = GameMetadata.GetCostAdjustmentForSaleType(TorlaNex.MightAndMayhem.Client.Data.SaleTypes.GemCost_BattleBoostItem, cost, boost.ID);
            cost = GameMetadata.GetCostAdjustmentForSaleType(TorlaNex.MightAndMayhem.Client.Data.SaleTypes.GemCost_BattleBoostItems, cost, 0);
        }
        else
        {
            cost *= cachedPurchaseAmount;

            cost = GameMetadata.GetCostAdjustmentForSaleType(TorlaNex.MightAndMayhem.Client.Data.SaleTypes.GemCost_MultipleBattleBoostItem, cost, boost.ID);
            cost = GameMetadata.GetCostAdjustmentForSaleType(TorlaNex.MightAndMayhem.Client.Data.SaleTypes.GemCost_MultipleBattleBoostItems, cost, 0);
        }

        PurchaseCost.SetText(cost.ToString());

        DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);
        StartCoroutine(OpenSequence());
    }

    IEnumerator OpenSequence()
    {
        isReady = false;
        LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.3f);
        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        // Clearing isReady blocks further taps during the exit animation.
        isReady = false;
        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.2f);
        LeanTween.alpha(Background.gameObject, 0.0f, 0.25f);
        yield return new WaitForSeconds(0.3f);
        Close();
    }

    void OnBattleBoostPurchaseSuccess()
    {
        SoundManager.ExecuteSoundEvent("OnPurchase");
        if (cachedCompletionCallback != null)
        {
            cachedCompletionCallback();
        }

        StartCoroutine(CloseSequence());
    }

    void OnBattleBoostPurchaseFailed()
    {
        if (cachedFailedCallback != null)
        {
            cachedFailedCallback();
        }

        StartCoroutine(CloseSequence());
    }

    public void OnPurchaseTapped()
    {
        if (isReady == false)
        {
            return;
        }

        // The purchase result arrives through the two handlers, and the modal stays open until one
        // of them starts CloseSequence.
        Account.PurchaseBattleBoost(cachedBoostId, cachedPurchaseAmount, "Shop", OnBattleBoostPurchaseSuccess, OnBattleBoostPurchaseFailed);
    }

    public void OnCloseTapped()
    {
        if (isReady == false)
        {
            return;
        }

        SoundManager.ExecuteSoundEvent("ModalMenuClick"); 

        // A cancel is reported to the caller through the same failed callback as a failed
        // purchase.
        if (cachedFailedCallback != null)
        {
            cachedFailedCallback();
        }

        StartCoroutine(CloseSequence());
    }
}
