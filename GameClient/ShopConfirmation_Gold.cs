/*
 * Confirms buying gold to refill storage, where the requested fill fraction sets both the gold
 * amount and its gem price. Show accepts any fraction without checking it and stores it with the
 * callbacks for Awake. Account.PurchaseGold returns its result directly. On success a sound plays,
 * the completion callback runs and the modal closes. On failure the failed callback runs and the
 * modal stays open.
 */
using UnityEngine;
using System.Collections;


public class ShopConfirmation_Gold : UI_Menu
{
    public GameObject Background;
    public GameObject Content;
    public UnityEngine.UI.Image Graphic;
    public LocalizedText PackName;
    public LocalizedText PurchaseAmount;
    public LocalizedText PurchaseCost;
    static float cachedFillAmount;
    static System.Action cachedCompletionCallback;
    static System.Action cachedFailedCallback;

    bool isReady;
    public static ShopConfirmation_Gold ActiveInstance;

    public static void Show(float fillAmount, System.Action purchaseCompletionCallback = null, System.Action purchaseFailedCallback = null)
    {
        if (ActiveInstance != null)
        {
            return;
        }

        cachedFillAmount = fillAmount;
        cachedCompletionCallback = purchaseCompletionCallback;
        cachedFailedCallback = purchaseFailedCallback;

        Display("ShopConfirmation_Gold", false);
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

        // The gold amount comes from the account's storage for this fraction. It is converted to
        // gems, and then the storage-refill sale adjustment is applied to that gem price.
        int goldAmount = Account.account.GetGoldStorageAmount(cachedFillAmount);
        int cost = TorlaNex.MightAndMayhem.Client.Data.DataUtils.ConvertGoldToGems(goldAmount, false);
        cost = GameMetadata.GetCostAdjustmentForSaleType(TorlaNex.MightAndMayhem.Client.Data.SaleTypes.GemCost_GoldStorageRefill, cost, 0);

        // Fractions below 0.5 show the bag sprite and the first pack name, while 0.5 and above
        // show the box. So 0.25 gives the bag and 0.5 gives the box.
        if (cachedFillAmount < 0.5f)
        {
            Graphic.sprite = SpriteMap.GetSprite("goldbag");
            PackName.SetText(2674);
        }
        else
        {
            Graphic.sprite = SpriteMap.GetSprite("goldbox");
            PackName.SetText(2675);
        }

        // Resizes the image to match the sprite just chosen.
        Graphic.SetNativeSize();

        PurchaseAmount.SetText("+{0}", goldAmount);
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

        // A failed purchase returns without CloseSequence, so the modal stays open with isReady
        // still true and can be retried or cancelled.
        if (Account.PurchaseGold(cachedFillAmount) == false)
        {
            if (cachedFailedCallback != null)
            {
                cachedFailedCallback();
            }
            return;
        }

        SoundManager.ExecuteSoundEvent("OnPurchase");
        if (cachedCompletionCallback != null)
        {
            cachedCompletionCallback();
        }

        StartCoroutine(CloseSequence());
    }

    public void OnCloseTapped()
    {
        if (isReady == false)
        {
            return;
        }

        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        // A cancel runs the same failed callback as a failed purchase, but unlike that path it
        // also closes the modal.
        if (cachedFailedCallback != null)
        {
            cachedFailedCallback();
        }

        StartCoroutine(CloseSequence());
    }
}
