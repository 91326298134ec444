/*
 * Previews the next castle level in an animated modal. It shows the icon and title for CastleLevel
 * + 1, the character level cap and gold cap increases with before/after bars, and a grid of
 * rewards unlocked at that level, which can include characters, battle boosts and, every third
 * level, an item-quality upgrade. Below that it shows either purchase controls or finish-now
 * controls. Init fills all of this, parks both content panels offscreen and starts OpenSequence,
 * which slides them in and then sets isReady. ButtonPressed ignores input until isReady is set,
 * and a successful purchase or finish, or a close, runs CloseSequence, which clears isReady,
 * slides the panels out and removes the UI.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class ModalUpgradeCastle : iManager
{
    public GameObject Background;
    public GameObject Content1;
    public GameObject Content2;

    public UISprite CastleLogo;
    public UILabel LevelCapIncrease;
    public UILabel GoldCapIncrease;
    public UILabel Title;
    public UILabel InfoHeader;
    public UILabel PurchaseCost;
    public UILabel FinishCost;
    public UILabel BuildTime;
    public iUpgradeBar UpgradeBar_Level;
    public iUpgradeBar UpgradeBar_Gold;
    public GameObject PurchaseButton;
    public GameObject FinishButton;
    public GameObject ShopButton;

    public GameObject Icon_Template;
    public GameObject ItemUpgrade_Template;
    public nui_AutoSizedGridOrdered Grid;

    /// <summary>
    /// Gates ButtonPressed: set at the end of OpenSequence and cleared first thing in
    /// CloseSequence, so taps before the content starts sliding in, or after a close has begun, are
    /// dropped.
    /// </summary>
    private bool isReady = false;

    public static void Show()
    {
        // Only requests the prefab by name; every field is filled later in Init.
        DisplayUI("ModalUpgradeCastle", -1.6f, false);
    }

    public override void Init()
    {
        base.Init();

        //setup castle icon and descriptions
        var castleLevel = (Account.CastleLevel + 1);
        // castleLevel is the level being upgraded to, one above the current level; the title, the
        // icon and every reward filter below use it rather than the current level.
        DisplayUtils.SetCastleIcon(castleLevel, this.CastleLogo);
        // Fixed at +5, matching the 5f added to the character level cap in the level bar below.
        this.LevelCapIncrease.text = "+5";
        // The increase is the next level's cap minus the current one, e.g. caps of 5000 and 7500
        // show "+2500".
        this.GoldCapIncrease.text = "+" + (DataUtils.GetCastleGoldCap(Account.CastleLevel + 1) - DataUtils.GetCastleGoldCap(Account.CastleLevel));
        this.Title.text = "Castle Level " + castleLevel + "!";

        //setup progress bars
        UpgradeBar_Level.Set(((float)Account.CharacterLevelCap / (float)DataUtils.MaximumCharacterLevel), ((Account.CharacterLevelCap + 5f) / DataUtils.MaximumCharacterLevel));
        // Each bar gets the current and next fraction of its maximum; e.g. castle level 4 with a
        // cap of 20 moves the gold bar from 0.2 to 0.25.
        UpgradeBar_Gold.Set(((float)Account.CastleLevel / (float)DataUtils.CastleLevelCap), ((float)(Account.CastleLevel + 1) / (float)DataUtils.CastleLevelCap));

        //hide the icon template
        this.Icon_Template.SetActive(false);
        // Both templates stay hidden so only their clones, which are activated explicitly, appear
        // in the grid.
        this.ItemUpgrade_Template.SetActive(false);

        //remove the old ones from the grid
        foreach (var go in Grid.objects)
        {
            // Grid.objects still holds clones from an earlier Init; destroying them first keeps
            // rewards from being listed twice, and the null check skips entries that are already
            // gone.
            if (go != null) Destroy(go.gameObject);
        }

        //build children for grid
        List<Transform> objects = new List<Transform>();

        //get the list of characters we can add (valid, not unlocked yet), elites last
        List<Character> charactersToShow = new List<Character>();
        // A character is listed only if it is a non-NPC, non-event character whose StartingLevel
        // equals the target level and the account does not own it yet. Elites linked to another
        // fighter are also skipped.
        foreach (var character in GameMetadata.Characters.Values)
        {
            if (character == null) continue;
            if (character.IsNPC) continue;
            if (character.EventId > 0) continue;
            if (character.IsElite && character.LinkedFighterId > 0) continue;
            if (character.StartingLevel != castleLevel) continue;
            if (Account.HasCharacter(character.CharacterID)) continue;
            charactersToShow.Add(character);
        }
        // Ordering by a bool puts false first, so regular characters come before elites; OrderBy
        // is stable, so metadata order is kept within each group.
        charactersToShow = charactersToShow.OrderBy(o => o.IsElite).ToList();

        //populate our character icons
        foreach (var character in charactersToShow)
        {
            //create a new object from template
            GameObject newObj = Instantiate(this.Icon_Template) as GameObject;
            newObj.SetActive(true);
            Transform t = newObj.transform;
            // Clones sit beside the template and copy its local position and scale; the grid lays
            // them out after repositionNow is set.
            t.parent = this.Icon_Template.transform.parent;
            t.localPosition = this.Icon_Template.transform.localPosition;
            t.localScale = this.Icon_Template.transform.localScale;
            objects.Add(t);

            //show the correct character on this newly created icon
            var icon = newObj.GetComponentInChildren<UISprite>();
            if (icon != null)
            {
                DisplayUtils.SetCharacterIcon(character.CharacterID, 1, icon);
            }

            //show the Elite Badge, if needed
            var label = newObj.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                // Elites get the gem currency icon as a badge; others get empty text so the
                // template's label text does not show.
                label.text = (character.IsElite) ? DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) : string.Empty;
            }
        }

        //populate our battleboost icons
        foreach (var boost in GameMetadata.BattleBoosts.Values)
        {
            if (boost == null) continue;
            // Boosts are listed when their level requirement equals the target level, they are not
            // event boosts and the account does not already own them.
            if (boost.LevelRequirement != castleLevel) continue;
            if (boost.EventId > 0) continue;
            if (Account.BattleBoosts.ContainsKey(boost.ID)) continue;

            //create a new object from template
            GameObject newObj = Instantiate(this.Icon_Template) as GameObject;
            newObj.SetActive(true);
            Transform t = newObj.transform;
            t.parent = this.Icon_Template.transform.parent;
            t.localPosition = this.Icon_Template.transform.localPosition;
            t.localScale = this.Icon_Template.transform.localScale;
            objects.Add(t);

            // show the correct boost on this newly created icon
            var icon = newObj.GetComponentInChildren<UISprite>();
            if (icon != null)
            {
                DisplayUtils.SetAbilityIcon(boost.AbilityID, icon);
            }
        }

        //populate our item quality upgrade icons
        if (castleLevel % 3 == 0)
        {
            // Only every third castle level adds an item-quality reward, e.g. level 6 qualifies
            // and level 7 does not.
            GameObject newObj = Instantiate(this.ItemUpgrade_Template) as GameObject;
            newObj.SetActive(true);
            Transform t = newObj.transform;
            t.parent = this.ItemUpgrade_Template.transform.parent;
            t.localPosition = this.ItemUpgrade_Template.transform.localPosition;
            t.localScale = this.ItemUpgrade_Template.transform.localScale;
            objects.Add(t);

            // show the correct item quality on this newly created icon
            var icon = newObj.GetComponentsInChildren<UISprite>().ToList().Find(i => i.name == "Icon");
            // The template holds several sprites, so the child named "Icon" is picked; for level 6
            // its sprite becomes "CQ_4" (6 / 3 + 2, integer division).
            if (icon != null)
            {
                icon.spriteName = "CQ_" + (castleLevel / 3 + 2);
            }
        }

        //assign children to Grid
        Grid.objects = objects.ToArray();
        // The grid's list is replaced with the new clones, and repositionNow asks it to lay them
        // out again.
        Grid.repositionNow = true;

        //setup the button area
        if (Account.account.CastleUpgrading)
        {
            // An upgrade already in progress shows the gem finish cost; otherwise the gold
            // purchase controls are shown.
            Setup_Finish();
        }
        else
        {
            Setup_Purchase();
        }

        //setup for fade-in sequence
        DisplayUtils.SetUIObjectOpacity(Background, 0);
        // Both panels start two screen heights above centre, the same point OpenSequence uses as
        // its tween start, so there is no jump when the tween begins.
        Content1.transform.localPosition = Vector3.up * Screen.height * 2;
        Content2.transform.localPosition = Vector3.up * Screen.height * 2;
        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        // Background
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);

        // The background fades to 0.75 alpha first, and the content starts moving 0.2 s later.
        yield return new WaitForSeconds(0.2f);

        // Content
        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        // from and to are set after Begin so the tween runs from offscreen above down to the
        // centre.
        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.up * Screen.height * 2;

        // Content2
        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.zero;
        tpc2.from = Vector3.up * Screen.height * 2;

        // Input is enabled as soon as the slide starts, not when it ends.
        isReady = true;
    }

    private IEnumerator CloseSequence()
    {
        isReady = false;
        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        // Content
        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        // On close the panels leave downward, to two screen heights below centre.
        tpc1.to = Vector3.up * Screen.height * -2;
        tpc1.from = Vector3.zero;

        // Content2
        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.up * Screen.height * -2;
        tpc2.from = Vector3.zero;

        // Background
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);

        // Waiting 0.3 s after starting the 0.25 s fade lets both the fade and the 0.3 s slide
        // (begun 0.2 s earlier) finish before the UI is removed.
        yield return new WaitForSeconds(0.3f);
        RemoveUI(this._mID);
    }

    private void Setup_Purchase()
    {
        this.FinishButton.SetActive(false);
        this.InfoHeader.text = "Upgrade to";
        this.PurchaseCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold) + Account.CastleUpgradeCost;
        this.BuildTime.text = "Build Time: " + DisplayUtils.ConvertSecondsToTimeString(Account.CastleUpgradeTimeCost); ;
        // Gold equal to the cost counts as affordable; otherwise the shop button replaces the
        // purchase button.
        if (Account.Gold >= Account.CastleUpgradeCost)
        {
            this.PurchaseButton.SetActive(true);
            this.ShopButton.SetActive(false);
        }
        else
        {
            this.PurchaseButton.SetActive(false);
            this.ShopButton.SetActive(true);
        }
    }

    private void Setup_Finish()
    {
        this.PurchaseButton.SetActive(false);
        this.ShopButton.SetActive(false);
        this.FinishButton.SetActive(true);
        this.InfoHeader.text = "Currently upgrading to";
        this.BuildTime.text = "Don't want to wait?";
        // Only the finish cost is filled here; the gold cost label from Setup_Purchase is left as
        // it was.
        this.FinishCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + Account.account.FinishCastleUpgradeCost;
    }

    public override void ButtonPressed(iButton button)
    {
        if (!isReady) return;

        switch (button._TYPE)
        {
            case "purchase":
                // The modal closes only when the purchase call returns true; on false it stays
                // open with its current controls.
                if (Account.PurchaseCastleUpgrade())
                {
                    SoundManager.ExecuteSoundEvent("OnPurchase");
                    StartCoroutine(CloseSequence());
                }
                break;
            case "gotoshop":
                SoundManager.ExecuteSoundEvent("ModalMenuClick");
                // The shop opens on top of this modal without closing it.
                ShopMenu_Treasure.Show(true);
                break;
            case "finishNow":
                if (Account.FinishCastleUpgrade())
                {
                    SoundManager.ExecuteSoundEvent("OnPurchase");
                    StartCoroutine(CloseSequence());
                }
                break;
            case "modal":
            // Both types close without buying anything.
            case "closeButton":
                SoundManager.ExecuteSoundEvent("ModalMenuClick");
                StartCoroutine(CloseSequence());
                break;
        }
    }
    public override void ButtonContextPressed(iButton button) { ButtonPressed(button); }
}
