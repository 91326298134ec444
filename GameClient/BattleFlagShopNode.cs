/*
 * Shows one battle flag's shop entry: name, description, icon, and then either a locked
 * requirement, an owned or active label, or a sale-adjusted price. Set draws everything and
 * remembers the id, and the account flag events subscribed in Start call Set again with that
 * stored id, so the node redraws itself after a flag is activated, deactivated or added. Until Set
 * succeeds once, flagId stays -1, and any refresh passes -1 to Set.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;
using UnityEngine.UI;

public class BattleFlagShopNode : MonoBehaviour
{
    #region Members
    public LocalizedText Name;
    public LocalizedText Description;
    public LocalizedText Requirement;
    public LocalizedText Price;

    public RawImage Icon;
    public Image Starburst;
    public Image CurrencyType;

    public GameObject SaleTag;

    // Reference used to refresh the UI
    private int flagId = -1;
    #endregion

    #region Methods
    private void Start()
    {
        Account.BattleFlagActivated += OnActiveFlagChanged;
        Account.BattleFlagDeactivated += OnActiveFlagChanged;
        Account.BattleFlagAdded += OnBattleFlagAdded;
    }

    /// <summary>
    /// The Account events are static, so without this a destroyed node would stay subscribed and
    /// keep being called.
    /// </summary>
    private void OnDestroy()
    {
        Account.BattleFlagActivated -= OnActiveFlagChanged;
        Account.BattleFlagDeactivated -= OnActiveFlagChanged;
        Account.BattleFlagAdded -= OnBattleFlagAdded;
    }

    private void OnActiveFlagChanged()
    {
        Set(flagId);
    }

    private void OnBattleFlagAdded(int id)
    {
        // Only a newly added copy of this node's own flag can change its display.
        if (flagId != id) return;
        Set(flagId);
    }

    public void Set(int id)
    {
        // An unknown id leaves flagId and the current display unchanged.
        if (!GameMetadata.BattleFlags.ContainsKey(id))
        {
            Debug.LogError("iShopBattleFlag.Set : Invalid BattleFlag ID [" + id + "]");
            return;
        }

        // Cache off UI reference.
        flagId = id;

        // Pull the BattleFlag Data
        BattleFlag flag = GameMetadata.BattleFlags[id];

        // Set basic information properties
        Name.SetText(flag.NameId);
        Description.SetText(flag.DescriptionId);
        DisplayUtils.SetBattleFlagIcon(flag.BattleFlagID, Icon);

        // --- Requirement Handling
        if (Requirement != null)
        {
            // First check Level
            if (Account.CastleLevel < flag.LevelRequirement)
            {
                // The level check runs before the trophy check, so a flag that fails both shows
                // only the level requirement. Returning here leaves the price blank and skips the
                // ownership section.
                DisplayUtils.SetAlpha(Icon, 0.5f);
                Price.SetText(" ");
                Requirement.SetText(3236, flag.LevelRequirement);
                Starburst.enabled = false;
                return;
            }

            // Second check Trophy Requirement
            if (Account.Trophies < flag.TrophyRequirement)
            {
                DisplayUtils.SetAlpha(Icon, 0.5f);
                Price.SetText(" ");
                Requirement.SetText(3237, flag.TrophyRequirement);
                Starburst.enabled = false;
                return;
            }
        }

        // A refresh may follow a locked state, so the dimmed icon and the old requirement text
        // have to be reset. With no Requirement field, the lock checks are skipped entirely.
        DisplayUtils.SetAlpha(Icon, 1.0f);
        if (Requirement != null) Requirement.SetText(" ");
        Starburst.enabled = true;

        // Now figure out the Cost & Display ownership state.
        if (Account.HasBattleFlag(id))
        {
            SaleTag.SetActive(false);
            CurrencyType.gameObject.SetActive(false);
            // An owned flag shows one label if it is the active flag and another if it is not.
            Price.SetText((Account.ActiveBattleFlag.BattleFlagID == id) ? 3241 : 3242);
        }
        else
        {
            int updatedPurchaseCost = flag.PurchaseCost;
            if (flag.CurrencyTypeID == CurrencyTypes.HardCash)
            {
                SaleTag.SetActive(GameMetadata.GetSaleForSaleType(SaleTypes.ShopBattleFlag_Gems, flagId) != null);
                updatedPurchaseCost = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.ShopBattleFlag_Gems, updatedPurchaseCost, flagId);
            }
            else
            {
                // Non-gem flags show the tag when either the shop-wide sale (key 0) or a per-flag
                // sale exists. The cost is adjusted by the per-flag sale first, and the shop-wide
                // sale then applies to that result.
                SaleTag.SetActive((GameMetadata.GetSaleForSaleType(SaleTypes.ShopBattleFlag_RanchStock, 0) != null) || (GameMetadata.GetSaleForSaleType(SaleTypes.ShopBattleFlag, flagId) != null));
                updatedPurchaseCost = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.ShopBattleFlag, updatedPurchaseCost, flagId);
                updatedPurchaseCost = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.ShopBattleFlag_RanchStock, updatedPurchaseCost, 0);
            }

            CurrencyType.gameObject.SetActive(true);
            DisplayUtils.SetCurrencyIcon(CurrencyType, flag.CurrencyTypeID);
            Price.SetText(updatedPurchaseCost.ToString());
        }
    }
    #endregion
}
