/*
 * Shows the arena quest reward modal: a row of medals for the current tier of the daily quest
 * counter, a crate that opens once the counter reaches three, and the item that comes out of it.
 * Init builds the medals from the hidden Medal template, sets the requirement text and starts
 * IntroSequence, which slides the content in and turns clicks on. ButtonPressed drives a small
 * state machine. Collecting in Intro requests the reward and moves to Waiting, QuestRewardReceived
 * then runs OpenSequence, and any press once Opened runs CloseSequence, which slides the content
 * out and removes the UI. The isClickable flag blocks input while each sequence plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class ArenaQuestModal : iManager
{
    //################### PUBLIC VARIABLES ###################
    public UILabel Requirements;
    public UILabel YouReceived;
    public UILabel ItemName;
    public UISprite RewardIcon;
    public UISprite Burst;
    public UISprite Background;
    public UISprite Modal;
    public GameObject InfoButton;
    public GameObject CloseButton;
    public GameObject RewardContainer;
    public GameObject InfoContainer;
    public GameObject Content;
    public GameObject Crate;
    public Transform Medal;
    public nui_AutoSizedGridOrdered Grid;

    /// <summary>
    /// Medal clones for the current tier, in counter order; Grid lays them out, and OpenSequence
    /// animates them and then hides them.
    /// </summary>
    private List<Transform> _Nodes = new List<Transform>();

    /// <summary>
    /// Intro also covers the idle wait for a tap: menuState starts at its default value, Intro, and
    /// stays there until a reward is requested.
    /// </summary>
    private enum MenuStates
    {
        Intro,
        Waiting,
        Open,
        Opened,
        Close
    }

    public static ArenaQuestModal ActiveInstance;

    public static void Show()
    {
        DisplayUI("ArenaQuestModal", -7.8f, false);
    }

    /// <summary>
    /// False while a sequence plays; ButtonPressed ignores every press until the sequence sets it
    /// back.
    /// </summary>
    bool isClickable = false;
    private MenuStates menuState;

    public override void Init()
    {
        base.Init();

        ActiveInstance = this;

        Medal.gameObject.SetActive(false);
        
        ItemName.enabled = false;
        YouReceived.enabled = false;

        Background.alpha = 0;
        
        // Parks the content two screen heights above its resting place so that IntroSequence can
        // slide it down to zero.
        Content.transform.localPosition = Vector3.up * (float)(Screen.height * 2);

        var curTier = GetTierForValue(Account.account.DailyQuestCounter);

        var curCounter = Account.account.DailyQuestCounter - 1; //account counter is 1 too high
        // Example: counter 5 gives tier 2 and curCounter 4, so i runs from 3 to 6 and builds four
        // medals; i 3 and 4 get CQ_2, and i 5 and 6 get the previous type, CQ_1. Counter 0 gives
        // three CQ_Empty medals, and counter 3 gives three CQ_1.
        for (var i = GetBaseForTier(curTier); i < GetBaseForTier(curTier + 1); i++)
        {
            if (i > curCounter)
            {
                _Nodes.Add(CreateMedal(GetPreviousType(GetTypeForTier(curTier)), Medal));
            }
            else
            {
                _Nodes.Add(CreateMedal(GetTypeForTier(curTier), Medal));
            }
        }

        Grid.objects = _Nodes.ToArray();
        Grid.repositionNow = true;

        // Three wins unlock the crate, matching the check in ButtonPressed; below that the count
        // still needed is shown, e.g. counter 2 gives "1 more win to open!" and counter 0 gives "3
        // more wins to open!".
        if (Account.account.DailyQuestCounter >= 3)
        {
            Requirements.text = "Tap to open!";
        }
        else
        {
            var value = 3 - Account.account.DailyQuestCounter;
            Requirements.text = String.Format("{0} more win{1} to open!", value.ToString(), value > 1 ? "s" : String.Empty);
        }

        StartCoroutine("IntroSequence");
    }

    /// <summary>
    /// Acts only in Waiting, so a reward that arrives before collectReward was pressed does
    /// nothing, and so does a second one once OpenSequence has set Open.
    /// </summary>
    public void QuestRewardReceived(TreasureChest chest)
    {
        if (menuState == MenuStates.Waiting)
        {
            StartCoroutine(OpenSequence(chest));
        }
    }

    /// <summary>
    /// Clones the reference medal beside it with the same parent, local position and scale, then
    /// shows the clone's sprite under the given sprite name; the reference itself stays hidden.
    /// </summary>
    private Transform CreateMedal(string type, Transform referenceObject) {
        var newObj = GameObject.Instantiate(referenceObject.gameObject) as GameObject;
        newObj.SetActive(true); //need to activate this for silly NGUI Bug

        var newNode = newObj.transform;
        var refNode = referenceObject.transform;

        newNode.parent = refNode.parent;
        newNode.localPosition = refNode.localPosition;
        newNode.localScale = refNode.localScale;

        // Turn on the visible object
        var newSprite = newObj.GetComponentInChildren<UISprite>();
        if (newSprite != null) {
            newSprite.enabled = true;
            newSprite.spriteName = type;
        }

        return newNode;
    }

    /// <summary>
    /// Tiers cover the counter ranges 0-3, 4-7, 8-12, 13-18 and 19 up; e.g. 12 gives 3 and 19 gives
    /// 5.
    /// </summary>
    private int GetTierForValue(int val)
    {
        if (val <= 3) return 1;
        if (val <= 7) return 2;
        if (val <= 12) return 3;
        if (val <= 18) return 4;
        return 5;
    }

    /// <summary>
    /// First counter index of a tier; the next tier's base ends the loop in Init, so the tiers hold
    /// 3, 4, 5, 6 and 7 medals, and tier 5 runs from 18 to the fallback 25.
    /// </summary>
    private int GetBaseForTier(int tier)
    {
        switch (tier)
        {
            case 1:
                return 0;
            case 2:
                return 3;
            case 3:
                return 7;
            case 4:
                return 12;
            case 5:
                return 18;
        }
        return 25;
    }

    /// <summary>
    /// Sprite name for a tier; tier 0 maps to CQ_Empty, and any tier outside 0-5 maps to CQ_0.
    /// </summary>
    private string GetTypeForTier(int tier)
    {
        switch (tier)
        {
            case 0:
                return "CQ_Empty";
            case 1:
                return "CQ_1";
            case 2:
                return "CQ_2";
            case 3:
                return "CQ_3";
            case 4:
                return "CQ_4";
            case 5:
                return "CQ_5";
        }
        return "CQ_0";
    }

    /// <summary>
    /// Steps a sprite name up one tier and holds at CQ_5; any other name gives CQ_0.
    /// </summary>
    private string GetNextType(string currentType)
    {
        switch (currentType)
        {
            case "CQ_Empty":
                return "CQ_1";
            case "CQ_1":
                return "CQ_2";
            case "CQ_2":
                return "CQ_3";
            case "CQ_3":
                return "CQ_4";
            case "CQ_4":
                return "CQ_5";
            case "CQ_5":
                return "CQ_5";
        }
        return "CQ_0";
    }

    /// <summary>
    /// Steps a sprite name down one tier; CQ_1 becomes CQ_Empty, and CQ_Empty or any other name
    /// gives CQ_0.
    /// </summary>
    private string GetPreviousType(string currentType)
    {
        switch (currentType)
        {
            case "CQ_1":
                return "CQ_Empty";
            case "CQ_2":
                return "CQ_1";
            case "CQ_3":
                return "CQ_2";
            case "CQ_4":
                return "CQ_3";
            case "CQ_5":
                return "CQ_4";
        }
        return "CQ_0";
    }

    /// <summary>
    /// Maps a counter value to its medal within the tier, using the same ranges as GetTierForValue,
    /// e.g. 5 gives index 1 and 8 gives index 0. Returns null for 0, or when the tier has fewer
    /// medals than the index.
    /// </summary>
    private Transform GetTransformByValue(int val) {
        if (val == 0) return null;
        if (_Nodes == null) return null;
        var ind = 0;

        if (val < 4) ind = val - 1;
        else if (val < 8) ind = val - 4;
        else if (val < 13) ind = val - 8;
        else if (val < 19) ind = val - 13;
        else ind = val - 19;

        if (_Nodes.Count <= ind) return null;
        return _Nodes[ind];
    }

    // ################################ RUNTIME ################################
    IEnumerator IntroSequence()
    {
        isClickable = false;

        // Hides the multiplayer menu's fade panels while the modal is up; CloseSequence turns them
        // back on.
        if (MultiplayerMenu.ActiveInstance != null) {
            MultiplayerMenu.ActiveInstance.FadePanel1.SetActive(false);
            MultiplayerMenu.ActiveInstance.FadePanel2.SetActive(false);
        }

        TweenAlpha.Begin(Modal.gameObject, 0.25f, 0.5f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.6f);

        yield return new WaitForSeconds(0.2f);

        var tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc.to = Vector3.zero;
        tpc.from = Vector3.up * (float)(Screen.height * 2);

        yield return new WaitForSeconds(0.5f);

        // Clicks open only once the content has landed, 0.7 seconds after the sequence starts.
        isClickable = true;
        var tat = TweenAlpha.Begin(Requirements.gameObject, 0.2f);
        tat.to = 1;
        tat.from = 0;
        iTween.PunchScale(Requirements.gameObject, new Vector3(1, 1, 0), 1);
    }

    IEnumerator OpenSequence(TreasureChest chest)
    {
        // Setting Open makes ButtonPressed ignore presses. The info and close buttons are hidden,
        // so the modal stays in this sequence until it reaches Opened.
        isClickable = false;
        menuState = MenuStates.Open;

        InfoButton.SetActive(false);
        CloseButton.SetActive(false);

        var item = GameMetadata.Items[chest.Item];

        var tcs = TweenScale.Begin(Crate, 0.2f);

        tcs.method = UITweener.Method.EaseOut;
        tcs.to = new Vector3(100, 100, 100);
        tcs.from = new Vector3(75, 75, 75);

        iTween.ShakeRotation(Crate,
            new Vector3(MathUtils.GetRandomFloat(-5, 5), 0, MathUtils.GetRandomFloat(-5, 5)),
            0.1f);

        yield return new WaitForSeconds(0.1f);

        // Each medal in turn swells to three times its scale while moving half its offset further
        // away from the reward icon, then shrinks to a quarter of that scale while flying onto the
        // icon. One medal goes every 0.1 seconds, so the sequence lengthens with the medal count.
        foreach (var node in _Nodes)
        {
            DisplayUtils.LoadUIParticle("ArenaReward_MedalCollect", node, new Vector3(0, 0, -50));

            var tsc = TweenScale.Begin(node.gameObject, 0.1f);
            tsc.from = node.localScale;
            tsc.to = node.localScale * 3;
            tsc.method = UITweener.Method.EaseIn;

            TweenPosition.Begin(node.gameObject, 0.1f, node.localPosition + (node.localPosition - RewardIcon.cachedTransform.localPosition) / 2);

            yield return new WaitForSeconds(0.1f);

            tsc = TweenScale.Begin(node.gameObject, 0.1f);
            tsc.from = node.localScale;
            tsc.to = node.localScale / 4;
            tsc.method = UITweener.Method.EaseOut;

            TweenPosition.Begin(node.gameObject, 0.1f, RewardIcon.cachedTransform.localPosition);
		}

        yield return new WaitForSeconds(0.1f);

        // By now every medal has reached the icon; hiding them leaves the item icon on its own.
        foreach (var node in _Nodes)
        {
            node.gameObject.SetActive(false);
        }

        // Item quality picks the crate animation, particle, sound and pause. Any quality not
        // listed, such as 0 or 1, takes the first-level set, and 5 and 6 differ only in the
        // particle.
        switch (item.Quality)
        {
            case 2: //Blue
                Crate.animation.Play("open_01");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl1", Crate.transform.parent, new Vector3(0, 0, -14));
                SoundManager.ExecuteSoundEvent("CrateOpened_1");
                yield return new WaitForSeconds(0.3f);
                break;
            case 3: //Purple
                Crate.animation.Play("open_02");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl2", Crate.transform.parent, new Vector3(0, 0, -14));
                SoundManager.ExecuteSoundEvent("CrateOpened_2");
                yield return new WaitForSeconds(0.5f);
                break;
            case 4: //Red
                Crate.animation.Play("open_03");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl3", Crate.transform.parent, new Vector3(0, 0, -14));
                SoundManager.ExecuteSoundEvent("CrateOpened_3");
                yield return new WaitForSeconds(1);
                break;
            case 5: //Gold
                Crate.animation.Play("open_04");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl4", Crate.transform.parent, new Vector3(0, 0, -14));
                SoundManager.ExecuteSoundEvent("CrateOpened_4");
                yield return new WaitForSeconds(1);
                break;
            case 6: //Gold
                Crate.animation.Play("open_04");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl5", Crate.transform.parent, new Vector3(0, 0, -14));
                SoundManager.ExecuteSoundEvent("CrateOpened_4");
                yield return new WaitForSeconds(1);
                break;
            default: //0 or 1, Green
                Crate.animation.Play("open_01");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl1", Crate.transform.parent, new Vector3(0, 0, -14));
                SoundManager.ExecuteSoundEvent("CrateOpened_1");
                yield return new WaitForSeconds(0.3f);
                break;
        }

        iTween.PunchScale(Content,  new Vector3(0.15f, 0.15f, 0), 1);
        iTween.ShakePosition(Content, new Vector3(MathUtils.GetRandomFloat(-0.1f, 0.1f), MathUtils.GetRandomFloat(-0.1f, 0.1f), 0), 0.3f);
        iTween.ShakeRotation(Content, new Vector3(MathUtils.GetRandomFloat(-5, 5), 0, MathUtils.GetRandomFloat(-5, 5)), 0.3f);

        yield return new WaitForSeconds(0.1f);
        // The crate is hidden 0.1 seconds after the shake starts, and the reward icon, item name
        // and labels take its place.
        Crate.SetActive(false);

        DisplayUtils.SetItemIcon(chest.Item, RewardIcon);

        YouReceived.enabled = true;
        ItemName.enabled = true;

        ItemName.text = item.Name;

        Requirements.text = "Tap To Close";

        yield return new WaitForSeconds(0.1f);
        
        // Opened makes the next press of any button start CloseSequence.
        menuState = MenuStates.Opened;
        TweenAlpha.Begin(Burst.gameObject, 0.1f, 0);
        isClickable = true;
    }

    /// <summary>
    /// Slides the content two screen heights below its resting place while fading the modal out,
    /// then removes this UI 0.5 seconds after the sequence starts.
    /// </summary>
    IEnumerator CloseSequence() {
        isClickable = false;
        menuState = MenuStates.Close;
        
        if (MultiplayerMenu.ActiveInstance != null) {
            MultiplayerMenu.ActiveInstance.FadePanel1.SetActive(true);
            MultiplayerMenu.ActiveInstance.FadePanel2.SetActive(true);
        }

        SoundManager.ExecuteSoundEvent("QuestAccepted");
        var tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc.to = Vector3.up * (float)(Screen.height * -2);
        tpc.from = Vector3.zero;

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        TweenAlpha.Begin(Modal.gameObject, 0.25f, 0f);

        yield return new WaitForSeconds(0.3f);

        RemoveUI(_mID);
    }

    public override void ButtonPressed(iButton button) {
        if (!isClickable) {
            return;
        }

        // Presses in Waiting, Open or Close do nothing, and in Intro only the listed button types
        // act.
        switch (menuState) {
            case MenuStates.Intro: //playing intro sequence
                switch (button._TYPE) {
                    case "collectReward":
                        // Below three wins a collect press is ignored and the state stays Intro.
                        if (Account.account.DailyQuestCounter >= 3) {
                            GameOperations.RequestArenaQuestReward();
                            menuState = MenuStates.Waiting;
                        }
                        break;
                    case "infoButton":
                        // Flips both the reward panel and the info panel, so while one is shown
                        // and the other hidden, each press swaps which one is visible.
                        RewardContainer.SetActive(!RewardContainer.activeInHierarchy);
                        InfoContainer.SetActive(!InfoContainer.activeInHierarchy);
                        break;
                    case "closeInfo":
                        RewardContainer.SetActive(true);
                        InfoContainer.SetActive(false);
                        break;
                    case "closeButton":
                        StartCoroutine("CloseSequence");
                        break;
                    // Builds a chest holding a random item and feeds it straight to
                    // QuestRewardReceived, which needs the Waiting state set just above; the
                    // counter is then reset to zero.
                    case "sim":
                        menuState = MenuStates.Waiting;

                        var chest = new TreasureChest();
                        chest.Item = GameMetadata.Items[MathUtils.GetRandomInt(0, GameMetadata.Items.Count - 1)].ID;
                        QuestRewardReceived(chest);
                        Account.account.DailyQuestCounter = 0;
                        break;
                }
                break;
            case MenuStates.Open: break;
            case MenuStates.Opened:
                StartCoroutine("CloseSequence");
                break;
            case MenuStates.Close: break;
        }
    }

    /// <summary>
    /// Context presses act as normal presses.
    /// </summary>
    public override void ButtonContextPressed(iButton button) {
        ButtonPressed(button);
    }
}
