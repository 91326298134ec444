/*
 * Lists the battle flags the player does not own yet and lets the player buy or equip them.
 * RebuildShop keeps only flags marked AvailableInShop, placing non-Credits flags first and Credits
 * flags after, each group sorted by ascending purchase cost. It drops owned flags, clones
 * FlagTemplate for the rest and shows SoldOut when none remain. A flag press opens
 * ShopItemConfirmation for one copy if the flag is unowned and equips it otherwise; a purchase
 * rebuilds the grid and notifies TutorialManager, which is also told when the menu opens.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopMenu_BattleFlags : iManager {
    public UILabel SoldOut;
    public GameObject FlagTemplate;
    public nui_AutoSizedGridOrdered Grid;

    #region Managed Singleton
    public static ShopMenu_BattleFlags ActiveInstance;
    #endregion
    public static string MenuToReturnTo = "ShopMenu";
    public static void Show() {
        if (ActiveInstance == null) {
            DisplayUI("ShopMenu_BattleFlags");
        }
    }

    public override void Init() {
        base.Init();
        iQuickTab.Create();
        ActiveInstance = this;
        // Tells the tutorial the menu has opened, before the grid is built.
        TutorialManager.Instance.ShopMenu_BattleFlagsOpen();

        FlagTemplate.SetActive(false);
        RebuildShop();
    }

    public override void OnClose() {
        base.OnClose();
    }

    void RebuildShop() {
        foreach (Transform tObj in Grid.objects) {
            if (tObj != null) {
                Destroy(tObj.gameObject);
            }
        }
        List<Transform> objects = new List<Transform>();

        // Load in:
        List<BattleFlag> standard = new List<BattleFlag> { };
        List<BattleFlag> special = new List<BattleFlag> { };
        List<BattleFlag> premium = new List<BattleFlag> { };

        foreach (BattleFlag tFlag in GameMetadata.BattleFlags.Values) {
            if (!tFlag.AvailableInShop)
                continue;

            // Special
            if (tFlag.CurrencyTypeID == CurrencyTypes.Credits) {
                premium.Add(tFlag);
                continue;
            }
            standard.Add(tFlag);
            continue;
        }

        premium = premium.OrderBy(o => o.PurchaseCost).ToList();

        // The non-Credits flags, sorted by cost, are stored in special and make up the first part
        // of the list.
        special = standard.OrderBy(o => o.PurchaseCost).ToList();

        List<BattleFlag> conjugateFlags = new List<BattleFlag>();

        foreach (BattleFlag o in special) {
            conjugateFlags.Add(o);
        }
        foreach (BattleFlag o in premium) {
            conjugateFlags.Add(o);
        }

        int countFlagsRemaining = 0;

        foreach (BattleFlag battleFlag in conjugateFlags) {
            if (battleFlag == null)
                continue;



            // Do not show if the user already owns it
            if (Account.account.BattleFlags.Contains(battleFlag.BattleFlagID))
                continue;

            // Counts only flags that get a node, so the count stays 0 when every shop flag is
            // owned or none is available.
            countFlagsRemaining++;

            GameObject obj = Instantiate(FlagTemplate) as GameObject;
            obj.SetActive(true);
            obj.transform.parent = FlagTemplate.transform.parent;
            obj.transform.localPosition = FlagTemplate.transform.localPosition;
            obj.transform.localScale = FlagTemplate.transform.localScale;
            objects.Add(obj.transform);

            iShopBattleFlag node = obj.GetComponent<iShopBattleFlag>();
            if (node != null) {
                // The node reports presses as "node" and carries the flag ID in _ID.
                node.Set((int)battleFlag.BattleFlagID);
                node._Owner = this;
                node._ID = battleFlag.BattleFlagID;
                node._TYPE = "node";
            }
        }

        // SoldOut shows only when no node was created.
        SoldOut.enabled = countFlagsRemaining <= 0;

        Grid.objects = objects.ToArray();
        Grid.repositionNow = true;
    }

    void OnBattleFlagPurchased() {
        RebuildShop();
        TutorialManager.Instance.ShopMenu_BattleFlagsFlagPurchased();
    }

    public override void ButtonPressed(iButton button) {
        if (button._CLASS == iManager.iCLASS.iButton) {
            switch (button._TYPE) {
                case "node":
                    // Decided on each press: an unowned flag opens confirmation for one copy, and
                    // an owned one plays EquipFlag and is activated.
                    if (!Account.HasBattleFlag(button._ID)) {
                        // Not Owned
                        SoundManager.ExecuteSoundEvent("MenuClick");
                        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.BattleFlag, button._ID, 1, OnBattleFlagPurchased);
                    }
                    else {
                        // Already Owned - Equip
                        SoundManager.ExecuteSoundEvent("EquipFlag");
                        Account.ActivateBattleFlag(button._ID);
                    }
                    break;
                case "backButton":
                    SoundManager.ExecuteSoundEvent("MenuClick");
                    ShopMenu.Show();
                    break;
                case "homeButton":
                    SoundManager.ExecuteSoundEvent("MenuClick");
                    MainMenu.Show();
                    break;
                default:
                    break;

            }
        }
    }

    public override void ButtonContextPressed(iButton button) {
        ButtonPressed(button);
    }

}
