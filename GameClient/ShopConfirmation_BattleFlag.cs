/*
 * Confirms the purchase of a single battle flag, showing its name, description, icon, currency
 * icon and price. Show rejects unknown flag ids and stores the id and callbacks statically for
 * Awake to read. Account.PurchaseBattleFlag returns its result directly, so OnPurchaseTapped
 * chooses the success or failure path itself and closes the modal in either case. A cancel tap
 * also runs the failed callback.
 */
using UnityEngine; 
using System.Collections;


public class ShopConfirmation_BattleFlag : UI_Menu
{
    public GameObject Background;
    public GameObject Content;
    public UnityEngine.UI.RawImage Graphic;
    public UnityEngine.UI.Image CurrencyTypeIcon;
    public LocalizedText Name;
    public LocalizedText Description;
    public LocalizedText PurchaseCost;

    static int cachedFlagId;
    static System.Action cachedCompletionCallback;
    static System.Action cachedFailedCallback;

    bool isReady;

    public static ShopConfirmation_BattleFlag ActiveInstance;

    public static void Show(int flagId, System.Action purchaseCompletionCallback = null, System.Action purchaseFailedCallback = null)
    {
        // Repeat calls while an instance is registered are ignored, so their callbacks never run.
        if (ActiveInstance != null)
        {
            return;
        }

        if (GameMetadata.BattleFlags.ContainsKey(flagId) == false)
        {
            return;
        }

        cachedFlagId = flagId;
        cachedCompletionCallback = purchaseCompletionCallback;
        cachedFailedCallback = purchaseFailedCallback;

        Display("ShopConfirmation_BattleFlag", false);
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

        TorlaNex.MightAndMayhem.Client.Data.BattleFlag battleFlag = GameMetadata.BattleFlags[cachedFlagId];

        Name.SetText(battleFlag.NameId);
        Description.SetText(battleFlag.DescriptionId);

        DisplayUtils.SetBattleFlagIcon(cachedFlagId, Graphic);
        DisplayUtils.SetCurrencyIcon(CurrencyTypeIcon, battleFlag.CurrencyTypeID);

        // The price adjustment depends on the currency. Karma-priced flags get one adjustment
        // keyed by the flag ID. Other currencies get the per-flag gem adjustment followed by the
        // general gem adjustment keyed by 0, each applied to the previous result.
        int cost = battleFlag.PurchaseCost;

        if (battleFlag.CurrencyTypeID == TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.KarmaPoint)
        {
            cost = GameMetadata.GetCostAdjustmentForSaleType(TorlaNex.MightAndMayhem.Client.Data.SaleTypes.KarmaCost_BattleFlagItem, cost, battleFlag.BattleFlagID);
        }
        else
        {
            cost = GameMetadata.GetCostAdjustmentForSaleType(TorlaNex.MightAndMayhem.Client.Data.SaleTypes.GemCost_BattleFlagItem, cost, battleFlag.BattleFlagID);
            cost = GameMetadata.GetCostAdjustmentForSaleType(TorlaNex.MightAndMayhem.Client.Data.SaleTypes.GemCost_BattleFlagItems, cost, 0);
        }
        
        PurchaseCost.SetText(cost.ToString());

        DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
        // Content begins two screen heights up, and OpenSequence brings it to the local origin
        // before enabling taps.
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
        isReady = false;
        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.2f);
        LeanTween.alpha(Background.gameObject, 0.0f, 0.25f);
        yield return new WaitForSeconds(0.3f);
        Close();
    }

    public void OnPurchaseTapped()
    {
        if (isReady == false)
        {
            return;
        }

        // A false result plays the plain click sound instead of the purchase sound and runs the
        // failed callback.
        if (Account.PurchaseBattleFlag(cachedFlagId))
        {
            SoundManager.ExecuteSoundEvent("OnPurchase");
            if (cachedCompletionCallback != null)
            {
                cachedCompletionCallback();
            }
        }
        else
        {
            SoundManager.ExecuteSoundEvent("ModalMenuClick"); 

            if (cachedFailedCallback != null)
            {
                cachedFailedCallback();
            }
        }

        // Both outcomes close the modal, and CloseSequence clears isReady so later taps are
        // ignored.
        StartCoroutine(CloseSequence());
    }

    public void OnCloseTapped()
    {
        if (isReady == false)
        {
            return;
        }

        // A cancel reaches the caller by the same route as a failed purchase.
        SoundManager.ExecuteSoundEvent("ModalMenuClick"); 

        if (cachedFailedCallback != null)
        {
            cachedFailedCallback();
        }

        StartCoroutine(CloseSequence());
    }
}
