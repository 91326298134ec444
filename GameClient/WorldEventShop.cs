/*
 * Shows the shop for the current world event: a grid of battle boosts, event characters, battle
 * flags and two crates, built from hidden templates. Init loads the event's background and tip
 * text and then calls RebuildShop, which destroys the old nodes and clones one node for each item
 * still on offer. Node presses go through ButtonPressed to a ShopItemConfirmation dialog. A
 * finished item purchase calls RebuildShop again so that owned items drop out, while a character
 * purchase opens the barracks instead. OnEnterFrame keeps the tip text current every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class WorldEventShop : iManager
{
    public Transform EventBGContainer;

    public GameObject BoostTemplate;
    public GameObject FlagTemplate;
    public GameObject CharacterTemplate;
    public GameObject NormalCrate;
    public GameObject PremiumCrate;

    public nui_AutoSizedGridOrdered Grid;

    public UILabel EventTip;

    private Transform EventBG;

    public static WorldEventShop ActiveInstance;

    /// <summary>
    /// Opens the shop only if no instance has registered itself through Init.
    /// </summary>
    public static void Show()
    {
        if (ActiveInstance == null)
        {
            iManager.DisplayUI("WorldEventShop");
        }
    }

    public override void Init()
    {
        base.Init();
        iQuickTab.Create();
        ActiveInstance = this;

        // Templates stay hidden; only their clones from AddNode appear in the grid.
        BoostTemplate.SetActive(false);
        FlagTemplate.SetActive(false);
        CharacterTemplate.SetActive(false);
        NormalCrate.SetActive(false);
        PremiumCrate.SetActive(false);

        WorldEvent currentEvent = Account.CurrentWorldEvent;

        // Replaces any previous background with the prefab named after the current event id under
        // Resources, placed at the container's origin with unit scale and no rotation.
        if (EventBGContainer != null)
        {
            if (EventBG != null)
            {
                GameObject.Destroy(EventBG.gameObject);
            }

            var bgObj = (GameObject)Instantiate(Resources.Load("UI/EventBGs/E" + Account.CurrentWorldEventId.ToString()) as GameObject);
            EventBG = bgObj.transform;
            EventBG.parent = EventBGContainer;
            EventBG.localPosition = Vector3.zero;
            EventBG.localScale = Vector3.one;
            EventBG.localRotation = Quaternion.identity;
        }

        // Shows a tip while an event is running and a countdown to the next event otherwise;
        // OnEnterFrame repeats this every frame so the countdown stays current.
        if (WorldEvent.CurrentWorldEventActive) {
            EventTip.text = "Tip: ¹ are retained between events and can be spent in any event.";
        } else {
            EventTip.text = String.Format("Next World Event will begin in " + DataUtils.TimeSpanToShortString(WorldEvent.CurrentWorldEventDowntimeRemaining));
        }

        RebuildShop();
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    /// <summary>
    /// Builds the grid in a fixed order: boosts, then characters, then flags, then the two crates,
    /// which are added every time.
    /// </summary>
    private void RebuildShop()
    {
        // Clears the nodes from the previous build; null entries are skipped.
        foreach (var node in Grid.objects)
        {
            if (node != null)
            {
                GameObject.Destroy(node.gameObject);
            }
        }

        var newGrid = new List<Transform>();

        // Boosts are listed only while the event is running; characters, flags and crates still
        // show between events.
        if (WorldEvent.CurrentWorldEventActive) {
            var battleBoosts = from bb in GameMetadata.BattleBoosts.Values
                               where bb.EventId == Account.CurrentWorldEventId
                               select bb;

            foreach (var boost in battleBoosts)
            {
                var newBoost = AddNode(BoostTemplate);
                newGrid.Add(newBoost);

                var itemButton = newBoost.GetComponent<iShopBattleBoost>();
                if (itemButton != null)
                {
                    itemButton.Set(boost.ID);
                    itemButton._Owner = this;
                    itemButton._ID = boost.ID;
                    itemButton._TYPE = "boostNode";
                }
            }
        }

        // Ordering by IsElite puts non-elite characters before elite ones.
        var characters = from ec in GameMetadata.Characters.Values
                         where ec.EventId == Account.CurrentWorldEventId
                         orderby ec.IsElite
                         select ec;

        foreach (var character in characters)
        {
            // Skips characters the account owns and non-elite ones whose linked elite it owns.
            // Elites are skipped when they have a linked fighter or need a higher castle level
            // than the account has.
            if (Account.HasCharacter(character.CharacterID))
            {
                continue;
            }
            if (!character.IsElite && character.LinkedEliteID > 0 && Account.HasCharacter(character.LinkedEliteID))
            {
                continue;
            }
            else if (character.IsElite && (character.LinkedFighterId > 0 || Account.CastleLevel < character.StartingLevel))
            {
                continue;
            }
            var newChar = AddNode(CharacterTemplate);
            newGrid.Add(newChar);

            var itemButton = newChar.GetComponent<iShopCharacter>();
            if (itemButton != null)
            {
                itemButton.Set(character.CharacterID);
                itemButton._Owner = this;
                itemButton._ID = character.CharacterID;
                itemButton._TYPE = "characterNode";
            }
        }

        var flags = from fl in GameMetadata.BattleFlags.Values
                    where fl.EventId == Account.CurrentWorldEventId
                    select fl;

        foreach (var flag in flags)
        {
            // Owned flags are left out, so a bought flag disappears on the next rebuild.
            if (Account.HasBattleFlag(flag.BattleFlagID))
            {
                continue;
            }
            var newFlag = AddNode(FlagTemplate);
            newGrid.Add(newFlag);

            var itemButton = newFlag.GetComponent<iShopBattleFlag>();
            if (itemButton != null)
            {
                itemButton.Set(flag.BattleFlagID);
                itemButton._Owner = this;
                itemButton._ID = flag.BattleFlagID;
                itemButton._TYPE = "flagNode";
            }
        }

        var newCrate = AddNode(NormalCrate);
        newGrid.Add(newCrate);

        var newCrate2 = AddNode(PremiumCrate);
        newGrid.Add(newCrate2);

        // Replacing objects and setting repositionNow makes the grid lay out the new nodes.
        Grid.objects = newGrid.ToArray();
        Grid.repositionNow = true;
    }

    /// <summary>
    /// Clones a template beside it with the same parent, local position and scale, then activates
    /// the clone while the template stays as it was.
    /// </summary>
    private Transform AddNode(GameObject template)
    {
        var newObj = GameObject.Instantiate(template) as GameObject;
        newObj.SetActive(true); //need to activate this for silly NGUI Bug

        var newNode = newObj.transform;
        var refNode = template.transform;

        newNode.parent = refNode.parent;
        newNode.localPosition = refNode.localPosition;
        newNode.localScale = refNode.localScale;

        return newNode;
    }

    /// <summary>
    /// Rebuilding after an item purchase drops the items now owned from the grid.
    /// </summary>
    private void OnItemPurchased()
    {
        RebuildShop();
    }

    /// <summary>
    /// A character purchase leads to the barracks instead of a rebuild.
    /// </summary>
    private void OnCharacterPurchased()
    {
        BarracksMenu.Show();
    }

    private void PurchaseBattleBoost(int id)
    {
        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.BattleBoost, id, 5, OnItemPurchased, null);
    }

    private void PurchaseBattleFlag(int id)
    {
        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.BattleFlag, id, 1, OnItemPurchased, null);
    }

    private void PurchaseCharacter(int id)
    {
        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.TokenCharacter, id, 1, OnCharacterPurchased, null);
    }

    private void PurchaseNormalCrate()
    {
        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.TokenStandardCrate, 0, 1, OnItemPurchased, null);
    }

    private void PurchasePremiumCrate()
    {
        ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.TokenPremiumCrate, 0, 1, OnItemPurchased, null);
    }

    public override void OnEnterFrame()
    {
        base.OnEnterFrame();

        if (WorldEvent.CurrentWorldEventActive) {
            EventTip.text = "Tip: ¹ are retained between events and can be spent in any event.";
        } else {
            EventTip.text = String.Format("Next World Event will begin in " + DataUtils.TimeSpanToShortString(WorldEvent.CurrentWorldEventDowntimeRemaining));
        }
    }

    /// <summary>
    /// Plays the click sound for every press, even for presses that the class check below drops.
    /// </summary>
    public override void ButtonPressed(iButton button)
    {
        // Use this to add custom play custom sounds
        SoundManager.ExecuteSoundEvent("MenuClick");

        // Only plain buttons are handled (the iShop node buttons RebuildShop sets up are iButtons);
        // their _TYPE strings must match the ones set in RebuildShop or on the crate and navigation prefabs.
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
                    WorldEventMenu.Show();
                    break;
                case "homeButton":
                    MainMenu.Show();
                    break;
            }
        }
    }

    /// <summary>
    /// Context presses act as normal presses.
    /// </summary>
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }

}
