/*
 * Lists items that are priced in daily tokens in a grid of template clones and opens a purchase
 * confirmation for the one pressed. Init hides the five templates and builds the grid. RebuildShop
 * adds boosts, then characters and flags the account does not own, then both crates. Boost,
 * character and flag nodes get _Owner, _ID and _TYPE, which ButtonPressed reads back to pick a
 * purchase method. Each purchase method opens ShopItemConfirmation with a callback: item purchases
 * rebuild the shop, and character purchases open the barracks.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

using UnityEngine;

public class DailyQuestShop : iManager
{
    // references to scene objects
    public GameObject BoostTemplate;
    public GameObject FlagTemplate;
    public GameObject CharacterTemplate;
    public GameObject NormalCrate;
    public GameObject PremiumCrate;
    public nui_AutoSizedGridOrdered Grid;

    // singleton-like object for event sending
    public static DailyQuestShop ActiveInstance = null; 

    // ---------------------------------------------------------------------
    static public void Show()
    {
        // Nothing is displayed while an instance has already registered itself in Init.
        if (ActiveInstance == null)
            iManager.DisplayUI("DailyQuestShop");
    }

    // ---------------------------------------------------------------------
    public override void Init()
    {
        base.Init();

        iQuickTab.Create();

        ActiveInstance = this;

        // The templates stay hidden so only their activated clones show in the grid.
        BoostTemplate.SetActive(false);
        FlagTemplate.SetActive(false);
        CharacterTemplate.SetActive(false);
        NormalCrate.SetActive(false);
        PremiumCrate.SetActive(false);

        RebuildShop();
    }

    // ---------------------------------------------------------------------
    public override void OnClose()
    {
        base.OnClose();
    }

    // ---------------------------------------------------------------------
    private void RebuildShop()
    {
        // destroy all the nodes in the grid and clean up the array
        foreach (Transform node in Grid.objects)
            if (node != null)
                UnityEngine.Object.Destroy(node.gameObject);

        // clear the node list
        List<Transform> nodes = new List<Transform>();

        // These queries only run when enumerated in the loops below, so each rebuild reads
        // GameMetadata as it is at that time. EventId 0 leaves out event items. OrderBy on the
        // IsElite flag puts non-elite characters first, because false sorts before true.
        var boosts = GameMetadata.BattleBoosts.Values.Where(bb => (bb.PurchaseCurrencyType == CurrencyTypes.DailyTokens) && (bb.EventId == 0));
        var characters = GameMetadata.Characters.Values.Where(ec => (ec.PurchaseCurrencyType == CurrencyTypes.DailyTokens) && ec.EventId == 0).OrderBy(ct => ct.IsElite);
        var flags = GameMetadata.BattleFlags.Values.Where(bf => (bf.CurrencyTypeID == CurrencyTypes.DailyTokens) && (bf.EventId == 0));

        // add boosts first
        foreach (var battleBoost in boosts)
        {
            Transform node = AddNode(BoostTemplate);
            nodes.Add(node);

            // If the clone lacks this component, the node still occupies a grid slot but carries
            // no ID or type for ButtonPressed.
            var shopItem = node.GetComponent<iShopBattleBoost>();
            if (shopItem != null)
            {
                shopItem.Set(battleBoost.ID);

                // ButtonPressed reads these fields back: _TYPE matches one of its cases and _ID
                // becomes the purchase id.
                shopItem._Owner = this;
                shopItem._ID = battleBoost.ID;
                shopItem._TYPE = "boostNode";
            }
        }

        // second will be characters
        foreach (var characterData in characters)
        {
            // if the character is owned, don't display it in the store
            if (Account.HasCharacter(characterData.CharacterID)) continue;

            Transform node = AddNode(CharacterTemplate);
            nodes.Add(node);

            var shopItem = node.GetComponent<iShopCharacter>();
            if (shopItem != null)
            {
                // CharacterID is used both for the ownership check above and as the purchase id.
                shopItem.Set(characterData.CharacterID);

                shopItem._Owner = this;
                shopItem._ID = characterData.CharacterID;
                shopItem._TYPE = "characterNode";
            }
        }

        // third will be flags
        foreach (var battleFlag in flags)
        {
            // if the flag is owned, don't display it in the store
            if (Account.HasBattleFlag(battleFlag.BattleFlagID)) continue;

            Transform node = AddNode(FlagTemplate);
            nodes.Add(node);

            var shopItem = node.GetComponent<iShopBattleFlag>();
            if (shopItem != null)
            {
                // BattleFlagID is used both for the ownership check above and as the purchase id.
                shopItem.Set(battleFlag.BattleFlagID);

                shopItem._Owner = this;
                shopItem._ID = battleFlag.BattleFlagID;
                shopItem._TYPE = "flagNode";
            }
        }
        
        // next will be the normal crate
        nodes.Add(AddNode(NormalCrate));

        // and last will be the premium crate
        nodes.Add(AddNode(PremiumCrate));
        
        // set the nodes on the grid
        Grid.objects = nodes.ToArray();
        // The old nodes are destroyed only at the end of the frame, so the grid array is replaced
        // before it repositions.
        Grid.repositionNow = true;
    }

    // ---------------------------------------------------------------------
    Transform AddNode(GameObject template)
    {
        // add the new node
        GameObject node = Instantiate(template) as GameObject;
        // The templates were deactivated in Init, so each clone must be activated here.
        node.SetActive(true);

        // save the state
        Transform nodeTransform = node.transform;
        Transform templateTransform = template.transform;

        // init the new panel
        nodeTransform.parent = templateTransform.parent;
        // Setting parent keeps the clone's world transform, so the template's local position and
        // scale are copied to line it up in the grid container.
        nodeTransform.localPosition = templateTransform.localPosition;
        nodeTransform.localScale = templateTransform.localScale;

        return nodeTransform;
    }

    // -------------------------------------------------------------------------
    void OnItemPurchased()
    {
        // After the rebuild, a newly owned flag is skipped by the ownership check and so leaves
        // the list.
        RebuildShop();
    }

    // -------------------------------------------------------------------------
    void OnCharacterPurchased()
    {
        // A character purchase switches to the barracks instead of rebuilding the shop.
        BarracksMenu.Show();
    }

    // -------------------------------------------------------------------------
    void PurchaseBattleBoost(int id)
    {
        // The confirmation receives the item type, id, a currency value and the callback to run
        // after the purchase.
        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.BattleBoost, id, (int)CurrencyTypes.DailyTokens,
            OnItemPurchased);
    }

    // -------------------------------------------------------------------------
    void PurchaseBattleFlag(int id)
    {
        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.BattleFlag, id, (int)CurrencyTypes.RuntimeUsable,
            OnItemPurchased);
    }

    // -------------------------------------------------------------------------
    void PurchaseCharacter(int id)
    {
        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.TokenCharacter, id, (int)CurrencyTypes.RuntimeUsable,
            OnCharacterPurchased);
    }

    // -------------------------------------------------------------------------
    void PurchaseNormalCrate()
    {
        // The crates have no per-item id, so 0 is passed. Crate clones get no owner, ID or type in
        // RebuildShop, so they carry whatever their templates hold.
        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.TokenStandardCrate, 0, (int)CurrencyTypes.RuntimeUsable,
            OnItemPurchased);
    }

    // -------------------------------------------------------------------------
    void PurchasePremiumCrate()
    {
        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.TokenPremiumCrate, 0, (int)CurrencyTypes.RuntimeUsable,
            OnItemPurchased);
    }

    // ---------------------------------------------------------------------
    public override void ButtonPressed(iButton button)
    {
        SoundManager.ExecuteSoundEvent("MenuClick");

        // Presses from any other button class still play the click sound but trigger no action.
        if (button._CLASS == iManager.iCLASS.iButton)
        {
            switch (button._TYPE)
            {
            case "boostNode":
                PurchaseBattleBoost(button._ID);
                break;

            case "flagNode":
                PurchaseBattleFlag(button._ID);
                break;

            case "characterNode":
                PurchaseCharacter(button._ID);
                break;

            case "normalCrate":
                PurchaseNormalCrate();
                break;

            case "premiumCrate":
                PurchasePremiumCrate();
                break;

            case "backButton":
                // Back returns to the daily quest menu.
                DailyQuestMenu.Show();
                break;

            case "homeButton":
                MainMenu.Show();
                break;
            }
        }
    }

    // ---------------------------------------------------------------------
    public override void ButtonContextPressed(iButton button) 
    {
        // Context presses are handled exactly like normal presses.
        ButtonPressed(button);
    }
}
