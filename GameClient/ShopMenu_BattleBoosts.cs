/*
 * Builds the battle boost shop from GameMetadata.BattleBoosts and starts purchases. RebuildShop
 * destroys the previous grid entries and orders the boosts: those with no trophy requirement come
 * first, sorted by level requirement, and trophy-gated boosts follow, sorted by trophy
 * requirement. After filtering, it clones the hidden BoostTemplate for each remaining boost into
 * Grid. A boost press runs PurchaseBattleBoost, which checks trophies, castle level and funds
 * before opening ShopItemConfirmation, and a completed purchase calls back into RebuildShop.
 */
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;
using System.Collections.Generic;

public class ShopMenu_BattleBoosts : iManager
{
    public GameObject BoostTemplate;
    public nui_AutoSizedGridOrdered Grid;

    #region Managed Singleton
    /// <summary>
    /// Assigned in Init; Show opens a new menu only while this is null.
    /// </summary>
    public static ShopMenu_BattleBoosts ActiveInstance;
    #endregion
    public static string MenuToReturnTo = "ShopMenu";
    public static void Show()
    {
        if (ActiveInstance == null)
        {
            DisplayUI("ShopMenu_BattleBoosts");
        }
    }

    public override void Init()
    {
        base.Init();
        iQuickTab.Create();
        ActiveInstance = this;

        // The template stays hidden, and only its clones are shown; each clone is activated after
        // Instantiate.
        BoostTemplate.SetActive(false);
        RebuildShop();
    }    

    public override void OnClose() {
        base.OnClose();
    }

    void RebuildShop()
    {
        // Clears the clones from the previous build, skipping null entries.
        foreach (Transform tObj in Grid.objects)
        {
            if (tObj != null)
            {
                Destroy(tObj.gameObject);
            }
        }
        List<Transform> objects = new List<Transform>();

        // Load in:

        List<BattleBoost> standard = new List<BattleBoost> {};
        List<BattleBoost> premium = new List<BattleBoost> { };

        foreach (BattleBoost tBoost in GameMetadata.BattleBoosts.Values)
        {
            // Any boost with a trophy requirement above 0 goes to the premium list, whatever its
            // level requirement.
            if (tBoost.TrophyRequirement > 0)
            {
                premium.Add(tBoost);
                continue;
            }
            standard.Add(tBoost);
        }

        standard = standard.OrderBy(o => o.LevelRequirement).ToList();
        premium = premium.OrderBy(o => o.TrophyRequirement).ToList();

        List<BattleBoost> conjugateBoosts = new List<BattleBoost>();

        foreach(BattleBoost o in standard)
        {
            conjugateBoosts.Add(o);
        }
        foreach(BattleBoost o in premium)
        {
            conjugateBoosts.Add(o);
        }

        foreach (BattleBoost battleBoost in conjugateBoosts)
        {
            if (battleBoost == null)
                continue;
            // Boosts with a level requirement above 100, and boosts whose EventId is above 0 but
            // differs from Account.CurrentWorldEventId, get no node. An EventId of 0 or below
            // passes the event check.
            if (battleBoost.LevelRequirement > 100)
                continue;
            if (battleBoost.EventId > 0 && battleBoost.EventId != Account.CurrentWorldEventId)
                continue;

            GameObject obj = Instantiate(BoostTemplate) as GameObject;
            obj.SetActive(true);
            // Clones share the template's parent, local position and scale; Grid lays them out
            // once repositionNow is set.
            obj.transform.parent = BoostTemplate.transform.parent;
            obj.transform.localPosition = BoostTemplate.transform.localPosition;
            obj.transform.localScale = BoostTemplate.transform.localScale;
            objects.Add(obj.transform);

            iShopBattleBoost node = obj.GetComponent<iShopBattleBoost>();
            if (node != null)
            {
                // The node keeps the boost ID in _ID and reports presses to this menu as
                // "boostNode", which ButtonPressed routes to PurchaseBattleBoost.
                node.Set((int)battleBoost.ID);
                node._Owner = this;
                node._ID = battleBoost.ID;
                node._TYPE = "boostNode";
            }
        }

        Grid.objects = objects.ToArray();
        Grid.repositionNow = true;
    }

    void OnBattleBoostPurchased()
    {
        RebuildShop();
    }

    void PurchaseBattleBoost(int id)
    {
        // Indexes the dictionary directly, so the ID must be a key of GameMetadata.BattleBoosts.
        BattleBoost tInfo = GameMetadata.BattleBoosts[id];

        // The checks run in order: trophies, then castle level, then funds. The first one that
        // fails shows its alert and stops the purchase.
        if (Account.Trophies < tInfo.TrophyRequirement)
        {
            iPushAlert.ShowAlert("Requires ₉" + tInfo.TrophyRequirement + ".");
            return;
        }
        if (Account.CastleLevel < tInfo.LevelRequirement)
        {
            iPushAlert.ShowAlert("Requires Castle Level " + tInfo.LevelRequirement + ".");
            return;
        }
        // Compares against four times PurchaseCost, the price of the five the confirmation offers,
        // in the boost's own currency. For example, a cost of 10 needs 40.
        if (!Account.ins.CanPurchase(tInfo.PurchaseCurrencyType, tInfo.PurchaseCost * 4)) {
            iPushAlert.ShowAlert("Not enough " + DisplayUtils.GetCurrencyIcon(tInfo.PurchaseCurrencyType) + ".");
            return;
        }

        // Opens the confirmation for a quantity of 5, with OnBattleBoostPurchased as the callback
        // that rebuilds the grid.
        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.BattleBoost, id, 5, OnBattleBoostPurchased);        
    }

    public override void ButtonPressed(iButton button)
    {
        // The click plays for every press, before the button type is checked.
        SoundManager.ExecuteSoundEvent("MenuClick");

        if (button._CLASS == iManager.iCLASS.iButton)
        {
            switch (button._TYPE)
            {
                case "boostNode":
                    PurchaseBattleBoost(button._ID);
                    break;
                case "backButton":
                    ShopMenu.Show();
                    break;
                case "homeButton":
                    MainMenu.Show();
                    break;
                default:
                    break;

            }
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }

}
