/*
 * Fills a shop tile that sells a fraction of gold storage for gems. The account turns the fill
 * fraction into a gold amount, DataUtils converts that to gems, and the gem cost is adjusted for
 * any gem-pack sale. Only the adjusted cost is shown as the price.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class GoldPurchaseNode : MonoBehaviour 
{
	#region [ Unity UI To-Map ]
	public LocalizedText Name;
	public LocalizedText Description;
	public LocalizedText Info;
	public LocalizedText Price;
	public UnityEngine.UI.Image Icon;
	public GameObject SaleFlag;
	#endregion
	
	public void Set(float fillAmount)
	{
		int goldAmount = Account.account.GetGoldStorageAmount(fillAmount);
		int goldInGems = DataUtils.ConvertGoldToGems (goldAmount);
		int goldInGems_SaleAdjusted = GameMetadata.GetCostAdjustmentForSaleType (SaleTypes.GemPack, goldInGems, 0);

		// A fraction of exactly 1 picks the full-storage label and the "goldbox" icon; any other
		// value picks the upgrade label and "goldbag".
		Name.SetText (fillAmount == 1 ? LanguageIds.IconHeader_UnitStorageFull : LanguageIds.IconHeader_UnitStorageUpgrade);
		Description.SetText ("+{0}", goldAmount);
		Info.SetText (LanguageIds.ShopInfo_GoldPouchFillDescription, 0, fillAmount * 100);
		Price.SetText (goldInGems_SaleAdjusted.ToString());

		Icon.sprite = SpriteMap.GetSprite(fillAmount == 1 ? "goldbox" : "goldbag");
		Icon.SetNativeSize ();

		// The sale flag shows only when the sale adjustment changed the gem cost.
		SaleFlag.SetActive (goldInGems != goldInGems_SaleAdjusted);
	}
}
