/*
 * Fills a shop tile for one product id from GameMetadata.ShopProducts; an unknown id logs an error
 * and leaves the tile unchanged. The tile shows the title, either the price (the sale price when
 * on sale) or a one-time-purchase label, the icon, a header badge for certain product ids, and the
 * gem amount. Products with a duration also show recurring-gem details.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class GemPurchaseNode : MonoBehaviour 
{
	#region [ Unity UI To-Map ]
	public LocalizedText Name;
	public LocalizedText Description;
	public LocalizedText Price;
	public LocalizedText Header;
	public LocalizedText RecurringAmount;
	public LocalizedText RecurringDuration;
	public UnityEngine.UI.Image Icon;
	public GameObject SaleFlag;
	public GameObject RecurringInfo;
	#endregion
	
	public void Set(int id)
	{
		if(!GameMetadata.ShopProducts.ContainsKey(id))
		{
			Debug.LogError ("iShopItem.Set : Invalid Product ID ["+id+"]");
			return;
		}
		
		ShopProduct product = GameMetadata.ShopProducts [id];
		this.Name.SetText (product.TitleId);
		
		// A product found in the account's verified purchase orders shows the one-time label
		// instead of a price.
		bool isPurchasable = Account.account.VerifiedPurchaseOrders.Find(i=>i.ProductId == id) == null;

		if (!isPurchasable)
		{
			Price.SetText(LanguageIds.ShopPurchase_OneTime);
		}
		else
		{
			Price.SetText(product.IsOnSale ? product.LocalizedPrice_Sale : product.LocalizedPrice);
		}

		Icon.sprite = SpriteMap.GetSprite (product.IconID);
		Icon.SetNativeSize ();

		// Product ids 2, 3 and 6 get fixed header labels; any other id gets a single space.
		if (product.ProductID == 2)
			Header.SetText (LanguageIds.IconHeader_MostPopular);
		else if(product.ProductID == 3)
			Header.SetText (LanguageIds.IconHeader_BestValue);
		else if(product.ProductID == 6)
			Header.SetText (LanguageIds.IconHeader_Exclusive);
		else
			Header.SetText (" ");

		//Set Description
		if (product.Duration > 0) 
		{
			// Recurring products show the total over the whole duration: Value 50 with Duration 30
			// shows +1500. The per-period amount and the duration appear in the recurring block.
			Description.SetText ("+{0}", product.Value * product.Duration);

			RecurringInfo.SetActive (true);
			RecurringAmount.SetText ("+{0}", 0, product.Value.ToString());
			RecurringDuration.SetText (LanguageIds.ShopHeader_FreeGemsOnX, 0, product.Duration.ToString());
		}
		else
		{
			Description.SetText ("+{0}", product.Value);
			RecurringInfo.SetActive (false);
		}

		SaleFlag.SetActive (product.IsOnSale);
	}
}
