/*
 * Fills a shop tile for one battle flag and keeps it current. OnStart subscribes to the account's
 * flag activation, deactivation and addition events, and each one redraws the tile through Set
 * with the remembered flagId; OnDestroy removes the same handlers. Set checks the ID against
 * metadata and gates on castle level and trophies. It labels owned flags as Active or Owned and
 * prices the rest by cost or as Free.
 */
using TorlaNex.MightAndMayhem.Client.Data;

public class iShopBattleFlag : iButton
{
    public UILabel Name;
    public UILabel Description;
    public UILabel Requirement;
    public UILabel Price;
    public UILabel SaleText;
    public UISprite Icon;
    public UISprite Starburst;
    public UISprite SaleFlag;

    /// <summary>
    /// Stays -1 until Set accepts a valid ID, so events arriving before then call Set(-1), which
    /// goes through the metadata check.
    /// </summary>
    private int flagId = -1;
    
    public override void OnStart()
    {
        base.OnStart();

        Account.BattleFlagActivated += OnActiveFlagChanged;
        Account.BattleFlagDeactivated += OnActiveFlagChanged;
        Account.BattleFlagAdded += OnBattleFlagAdded;
    }

    public void OnDestroy()
    {
        Account.BattleFlagActivated -= OnActiveFlagChanged;
        Account.BattleFlagDeactivated -= OnActiveFlagChanged;
        Account.BattleFlagAdded -= OnBattleFlagAdded;
    }

    private void OnActiveFlagChanged()
    {
        Set(flagId);
    }

    /// <summary>
    /// Only an added flag matching the displayed one triggers a redraw.
    /// </summary>
    private void OnBattleFlagAdded(int id)
    {
        if (flagId == id)
        {
            Set(flagId);
        }
    }

    // Call to set up the battle flag display
    public void Set(int id)
    {
        if (!GameMetadata.BattleFlags.ContainsKey(id))
        {
            DisplayUtils.LogError("iShopBattleFlag.Set : Invalid BattleFlag ID [" + id + "]");
            return;
        }

        // Stored only after validation, so an invalid ID keeps the previous flag for later event
        // refreshes.
        flagId = id;

        BattleFlag flag = GameMetadata.BattleFlags[id];

        // Set name and description
        Name.text = flag.Name;
        Description.text = flag.Description;
        // The icon is set before the requirement checks, so a locked flag keeps its normal icon,
        // only dimmed to half alpha.
        DisplayUtils.SetBattleFlagIcon(flag.BattleFlagID, Icon);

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
            if (Account.CastleLevel < flag.LevelRequirement)
            {
                Icon.alpha = 0.5f;
                Price.text = string.Empty;
                Requirement.text = "Level " + flag.LevelRequirement + " Castle required";
                Starburst.enabled = false;
                return;
            }

            // Trophies
            if (Account.Trophies < flag.TrophyRequirement)
            {
                Icon.alpha = 0.5f;
                Price.text = string.Empty;
                Requirement.text = "₉" + flag.TrophyRequirement + " required";
                Starburst.enabled = false;
                return;
            }
        }

        Icon.alpha = 1.0f;

        if (Requirement != null)
            Requirement.text = string.Empty;

        Starburst.enabled = true;

        if (Account.HasBattleFlag(id))
        {
            Price.text = Account.ActiveBattleFlag.BattleFlagID == id ? "[00FF00]Active" : "Owned";
        }
        else
        {
            // A cost of zero or less shows Free instead of a price.
            Price.text = flag.PurchaseCost > 0 ? DisplayUtils.GetCurrencyIcon(flag.CurrencyTypeID) + flag.PurchaseCost.ToString() : "Free";
        }
    }
}
