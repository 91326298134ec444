/*
 * Fills a purchasable product tile from shop metadata with title, description, dollar price and
 * icon, and toggles the sale widgets by the product's special flag.
 */
using TorlaNex.MightAndMayhem.Client.Data;

public class iShopItem : iButton
{
    public UILabel Name;
    public UILabel Description;
    public UILabel Price;
    public UILabel SaleText;

    public UISprite Icon;
    public UISprite SaleFlag;
    public UISprite SaleStrikeThrough;
    public UISprite MostPopular;
    public UISprite BestDeal;
    
    public void Set(int id)
    {
        if (!GameMetadata.ShopProducts.ContainsKey(id))
        {
            DisplayUtils.LogError("iShopItem.Set : Invalid Product ID [" + id + "]");
            return;
        }

        ShopProduct myProduct = GameMetadata.ShopProducts[id];

        Name.text = myProduct.Title;
        Description.text = myProduct.Description;
        Price.text = "$" + myProduct.Price;
        // The special price is always written but is shown only when the product is on special,
        // together with the sale flag and the strike-through.
        SaleText.text = "$" + myProduct.SpecialPrice;
        DisplayUtils.SetIcon("ShopAtlas", myProduct.IconID, Icon);

        Icon.MakePixelPerfect();

        SaleText.enabled = myProduct.IsOnSpecial;
        SaleFlag.enabled = myProduct.IsOnSpecial;
        SaleStrikeThrough.enabled = myProduct.IsOnSpecial;
        // The two badges are keyed to fixed product IDs, not to product data.
        BestDeal.enabled = (myProduct.ProductID == 2);
        MostPopular.enabled = (myProduct.ProductID == 3);
    }
}
