/*
 * Confirms an in-app purchase of a shop product, showing its icon, title, store price and the
 * amount granted. Show rejects unknown product ids with a logged error and stores the id and
 * callbacks statically for Awake. InAppBilling.PurchaseProduct reports back through
 * OnPurchaseCompleted or OnPurchaseFailed. Only a DeliveryDelayed status counts as success, and
 * every other outcome, including a cancel tap, runs the failed callback. Each path ends by sliding
 * the content out and closing.
 */
using UnityEngine; 
using System.Collections;


public class ShopConfirmation_Gems : UI_Menu
{
    public GameObject Background;
    public GameObject Content;
    public UnityEngine.UI.Image Graphic;
    public LocalizedText PackName;
    public LocalizedText PurchaseAmount;
    public LocalizedText PurchaseCost;
    public LocalizedText RecurringInfo;

    static int cachedProductId;
    static System.Action cachedCompletionCallback;
    static System.Action cachedFailedCallback;

    bool isReady;

    public static ShopConfirmation_Gems ActiveInstance;

    public static void Show(int productId, System.Action purchaseCompletionCallback = null, System.Action purchaseFailedCallback = null)
    {
        if (ActiveInstance != null)
        {
            return;
        }

        if (GameMetadata.ShopProducts.ContainsKey(productId) == false)
        {
            Debug.LogError("ShopItemConfirmation.Show: Invalid Product Id [" + productId + "]");
            return;
        }

        cachedProductId = productId;
        cachedCompletionCallback = purchaseCompletionCallback;
        cachedFailedCallback = purchaseFailedCallback;

        Display("ShopConfirmation_Gems", false);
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

        TorlaNex.MightAndMayhem.Client.Data.ShopProduct shopProduct = GameMetadata.ShopProducts[cachedProductId];

        Graphic.sprite = SpriteMap.GetSprite(shopProduct.IconID);
        Graphic.SetNativeSize();

        PackName.SetText(shopProduct.TitleId);
        // The price is already a localized string, and the sale variant is used whenever IsOnSale
        // is set.
        PurchaseCost.SetText(shopProduct.IsOnSale ? shopProduct.LocalizedPrice_Sale : shopProduct.LocalizedPrice);

        // A product with a Duration shows the total over the whole duration plus a per-period
        // line. For example, Value 50 and Duration 30 display +1500 and ♥ +50 followed by the
        // localized duration text.
        if (shopProduct.Duration > 0)
        {
            PurchaseAmount.SetText("+{0}", shopProduct.Value * shopProduct.Duration);
            RecurringInfo.SetText("♥ +{0} {1}", shopProduct.Value, Localization.GetString(5374, shopProduct.Duration));
        }
        else
        {
            PurchaseAmount.SetText("+{0}", shopProduct.Value);
            // A non-recurring product blanks the recurring line with a single space.
            RecurringInfo.SetText(" ");
        }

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

    void OnPurchaseCompleted(TorlaNex.MightAndMayhem.Client.Data.OrderStatus order)
    {
        // Any status other than DeliveryDelayed goes to the failed callback.
        if (order.StatusCode == TorlaNex.MightAndMayhem.Client.Data.OrderStatusCodes.DeliveryDelayed)
        {
            SoundManager.ExecuteSoundEvent("OnPurchase");
            if (cachedCompletionCallback != null)
            {
                cachedCompletionCallback();
            }
        } 
        else
        {
            if (cachedFailedCallback != null)
            {
                cachedFailedCallback();
            }
        }

        StartCoroutine(CloseSequence());
    }

    void OnPurchaseFailed(int productId)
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
        // isReady is cleared before the billing call so further taps cannot start a second
        // purchase while this one is pending. It is not set back, so the modal only leaves through
        // one of the two handlers.
        isReady = false;

        Debug.LogFormat("ShopItemConfirmation.Purchase_GemsPack [{0}]", cachedProductId);

        InAppBilling.PurchaseProduct(cachedProductId, OnPurchaseCompleted, OnPurchaseFailed);
    }

    public void OnCloseTapped()
    {
        if (isReady == false)
        {
            return;
        }

        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        // A cancel reuses the failure handler, so the failed callback runs and the modal closes.
        OnPurchaseFailed(cachedProductId);
    }
}
