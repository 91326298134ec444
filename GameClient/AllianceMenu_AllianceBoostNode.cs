/*
 * Fills a purchasable alliance-boost card with its icon, name and a description that includes the
 * boost's duration. An active boost hides the buy button and sale tag and shows the time
 * remaining. Otherwise the buy button shows the cost after sale adjustments. Unknown boost ids
 * leave the node untouched.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class AllianceMenu_AllianceBoostNode : MonoBehaviour
{
    public LocalizedText Name;
    public LocalizedText Description;
    public LocalizedText Cost;
    public LocalizedText Timer;
    public LocalizedText Status;

    public GameObject SaleTag;
    public RawImage Graphic;
    public GameObject BuyButton;

    public void Set(int boostId)
    {
        if (!GameMetadata.AllianceBoosts.ContainsKey(boostId))
            return;

        var boost = GameMetadata.AllianceBoosts[boostId];
        
        DisplayUtils.SetAllianceBoostIcon(boost, Graphic);

        Name.SetText(boost.NameId);
        Description.SetText(2271, 0, Localization.GetString(boost.DescriptionId), 
            DisplayUtils.ConvertSecondsToLongTimeString(boost.Duration));

        if (Account.HasActiveAllianceBoost(boostId))
        {
            BuyButton.gameObject.SetActive(false);
            SaleTag.SetActive(false);

            var boostData = Account.Alliance.Boosts[boostId];

            // Uses the same rule as the active-boost timer: the duration minus the whole seconds
            // elapsed since the boost started.
            var timeRemaining = boost.Duration - (int)(ServerTime.Now - boostData.StartTime).TotalSeconds;
            
            Status.SetText(2272);
            Timer.SetText("<color=#99ff99ff>{0}</color>", 0, 
                DisplayUtils.ConvertSecondsToTimeString(timeRemaining));
        }
        else
        {
            BuyButton.gameObject.SetActive(true);
            
            var cost = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.AllianceBoostPurchase, boost.Cost, boost.Id);
            // The two adjustments stack. The boost-specific sale is applied first, then the
            // alliance-creation sale is applied to that already adjusted cost.
            cost = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.AllianceCreation, cost);
            
            // The tag shows if either of the two sales used above exists.
            SaleTag.SetActive(GameMetadata.GetSaleForSaleType(SaleTypes.AllianceCreation) != null 
                || GameMetadata.GetSaleForSaleType(SaleTypes.AllianceBoostPurchase, boost.Id) != null);
            
            Cost.SetText(cost.ToString());
            Status.SetText(" ");
            Timer.SetText(" ");
        }
    }
}
