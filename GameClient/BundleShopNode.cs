/*
 * Fills a shop tile for one bundle from GameMetadata with its name, icon, a sale tag and a cost
 * line. When the account already has a verified purchase order for the bundle, the cost line
 * depends on the product's purchase type; otherwise it shows the regular or sale price.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class BundleShopNode : MonoBehaviour
{
    public LocalizedText Name;
    public LocalizedText Cost;
    public Image Image;
    public GameObject SaleTag;

    public void Set(int bundleId)
    {
        ShopProduct data = GameMetadata.ShopProducts[bundleId];
        if (data == null)
            return;
        // The tag shows whenever any HeroPack sale is active, not only when a sale is tied to this
        // product.
        SaleTag.SetActive(GameMetadata.GetSaleForSaleType(SaleTypes.HeroPack) != null || (GameMetadata.GetSaleForSaleType(SaleTypes.BundlePurchase, data.ProductID) != null));
        Name.SetText(data.TitleId);
        VerifiedPurchaseOrder purchase = null;
        foreach (VerifiedPurchaseOrder vp in Account.account.VerifiedPurchaseOrders)
        {
            if (vp.ProductId == bundleId)
            {
                purchase = vp;
                break;
            }
        }
        if (purchase != null)
        {
            switch (data.PurchaseType)
            {
                case 1: // Consumable
                    Cost.SetText(data.IsOnSale ? data.LocalizedPrice_Sale : data.LocalizedPrice);
                    Cost.GetComponent<RectTransform>().localScale = Vector3.one;
                    Cost.alpha = 1;
                    break;
                case 2: // Subscription
                    // We need to add a month and extract the reset date we need to show
                    DateTime dt = purchase.PurchaseDate.AddMonths(1);
                    dt = new DateTime(dt.Year, dt.Month, 1);
                    Cost.SetText(2379, 0, DisplayUtils.TimespanToLocalizedString(dt - ServerTime.Now));
                    Cost.GetComponent<RectTransform>().localScale = Vector3.one * 0.6f;
                    Cost.alpha = 0.5f;
                    break;
                case 3: // IAP Non Consumable
                    Cost.SetText(2272);
                    Cost.GetComponent<RectTransform>().localScale = Vector3.one;
                    Cost.alpha = 1;
                    break;
                case 4: // Premium (In Game)
                    Cost.SetText(5378);
                    Cost.GetComponent<RectTransform>().localScale = Vector3.one;
                    Cost.alpha = 1;
                    break;
            }
        }
        else
        {
            // With no matching purchase order the price is shown at full size and opacity, which
            // also undoes any dimming left by an earlier Set call.
            Cost.SetText(data.IsOnSale ? data.LocalizedPrice_Sale : data.LocalizedPrice);
            Cost.GetComponent<RectTransform>().localScale = Vector3.one;
            Cost.alpha = 1;
        }

        Image.sprite = SpriteMap.GetSprite(data.IconID);
        Image.SetNativeSize();
    }
}
