/*
 * Fills a shop tile for one battle boost from game metadata and the player's account. An unknown
 * ID is logged and leaves the tile unchanged. When a Requirement label exists, an unmet castle
 * level or trophy count shows a greyed, half-transparent icon with the requirement and stops
 * before any price is shown. Otherwise the full icon, price, starburst and owned count are shown.
 */
using TorlaNex.MightAndMayhem.Client.Data;

public class iShopBattleBoost : iButton
{
    public UILabel Name;
    public UILabel Description;
    public UILabel Owned;
    public UILabel APCost;
    public UILabel Requirement;
    public UILabel Price;
    public UILabel SaleText;
    public UISprite Icon;
    public UISprite Starburst;
    public UISprite SaleFlag;

    // Call to set up the battle boost display
    public void Set(int id)
    {
        if (!GameMetadata.BattleBoosts.ContainsKey(id))
        {
            DisplayUtils.LogError("iShopBattleBoost.Set : Invalid BattleBoost ID [" + id + "]");
            return;
        }

        BattleBoost Boost = GameMetadata.BattleBoosts[id];

        // Set name and description
        Name.text = Boost.Name;
        Description.text = Boost.Description;
        APCost.text = "AP Cost " + Boost.APCost;

        // No sale text
        if (SaleText != null)
            SaleText.text = string.Empty;

        // No sale flag
        if (SaleFlag != null)
            SaleFlag.enabled = false;

        // Handle castle and trophies requirements
        if (Requirement != null)
        {
            // Castle level
            if (Account.CastleLevel < Boost.LevelRequirement)
            {
                // Castle level is checked before trophies, so at most one requirement text shows;
                // the true argument requests the greyed icon.
                DisplayUtils.SetAbilityIcon(Boost.AbilityID, Icon, true);
                Icon.alpha = 0.5f;
                Price.text = string.Empty;
                Owned.text = string.Empty;
                Requirement.text = "Level " + Boost.LevelRequirement + " Castle required.";
                Starburst.enabled = false;
                return;
            }

            // Trophies
            if (Account.Trophies < Boost.TrophyRequirement)
            {
                DisplayUtils.SetAbilityIcon(Boost.AbilityID, Icon, true);
                Icon.alpha = 0.5f;
                Price.text = string.Empty;
                Owned.text = string.Empty;
                Requirement.text = "₉" + Boost.TrophyRequirement + " required.";
                Starburst.enabled = false;
                return;
            }
        }

        // Reached when both requirements are met, or when there is no Requirement label, in which
        // case both checks are skipped.
        DisplayUtils.SetAbilityIcon(Boost.AbilityID, Icon);
        Icon.alpha = 1.0f;
        // The shown price is four times PurchaseCost, e.g. a cost of 25 displays as the currency
        // icon followed by 100.
        Price.text = DisplayUtils.GetCurrencyIcon(Boost.PurchaseCurrencyType) + (Boost.PurchaseCost * 4);

        if (Requirement != null)
            Requirement.text = string.Empty;

        // Below, the owned count appears only for a positive stored amount; a missing entry or
        // zero leaves it blank.
        Starburst.enabled = true;

        // Owned amount.
        if (Account.BattleBoosts.ContainsKey(id) && Account.BattleBoosts[id] > 0)
            Owned.text = Account.BattleBoosts[id] + " owned";
        else
            Owned.text = string.Empty;
    }
}
