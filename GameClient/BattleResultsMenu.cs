/*
 * Plays the end-of-battle results screen: it resets every widget, chooses a campaign, match, duel
 * or world-event sequence from the battle type, then slides in a summary with loot and the team's
 * characters. Results arrive through the static Show method and are kept in static fields that
 * every coroutine reads. The sequences chain one after another through StartCoroutine: an intro
 * sequence, then ShowTally, then ShowCharacters. A shared sequenceReady flag, set by the
 * NextSequence callback, pauses a coroutine while a dialogue or chest popup is open. The continue
 * and character buttons are handled in ButtonPressed, which routes back to a menu chosen by battle
 * type or revives a lost character.
 */
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class BattleResultsMenu : iManager
{
    /// <summary>
    /// Label pairs in which keys and values are separate labels whose lines match up by newline, so
    /// each key line must have a value line in the same position.
    /// </summary>
    public UILabel DuelSummary_Keys;
    public UILabel DuelSummary_Values;

    public UILabel BattleSummary_Keys;
    public UILabel BattleSummary_Values;

    public UILabel Trophies;
    public UILabel TroopDetails;

    /// <summary>
    /// Loot counters that pair a fixed currency icon with a number animated up from "0" in
    /// ShowTally.
    /// </summary>
    public iLabel LootRare;
    public iLabel LootCommon;

    public UILabel BonusAmount;

    public UISprite BaseStrip;

    public UISprite Flawless;
    public UISprite Victory;
    public UISprite Defeat;

    public UISprite Starburst;

    /// <summary>
    /// Outline stars; the matching _Filled sprites are switched on one by one to show how many
    /// stars were earned.
    /// </summary>
    public UISprite Star1;
    public UISprite Star2;
    public UISprite Star3;

    public UISprite Star1_Filled;
    public UISprite Star2_Filled;
    public UISprite Star3_Filled;

    public UISprite Trophy;

    public UISprite BonusIcon;

    public UISprite DuelLogo;

    /// <summary>
    /// Intro_ widgets belong to Intro_Panel, which plays first and slides off the top of the screen
    /// in ShowTally; the unprefixed widgets sit on Main_Panel, which slides in afterwards.
    /// </summary>
    public UISprite Intro_Flawless;
    public UISprite Intro_Victory;
    public UISprite Intro_Defeat;

    public UISprite Intro_Star1;
    public UISprite Intro_Star2;
    public UISprite Intro_Star3;

    public UISprite Intro_Star1_Filled;
    public UISprite Intro_Star2_Filled;
    public UISprite Intro_Star3_Filled;

    public UISprite Intro_Trophy;

    public UILabel Intro_Trophies;

    public UISprite Intro_DuelLogo;

    /// <summary>
    /// Character slots are filled out of team order: Character1 takes team index 1, Character2
    /// index 0 and Character3 index 2.
    /// </summary>
    public iResultsCharacter Character1;
    public iResultsCharacter Character2;
    public iResultsCharacter Character3;

    public GameObject ContinueButton;

    /// <summary>
    /// Init starts this panel two screen heights below centre, and ShowTally later tweens it to the
    /// origin.
    /// </summary>
    public GameObject Main_Panel;
    public GameObject Main_Panel_Characters;

    public GameObject Main_Campaign;
    public GameObject Main_Match;
    public GameObject Main_Duel;

    public GameObject Intro_Panel;

    public GameObject Intro_Campaign;
    public GameObject Intro_Match;
    public GameObject Intro_Duel;

    public GameObject DuelSummary;
    public GameObject BattleSummary;

    /// <summary>
    /// Static, so the results outlive the menu instance and are set by Show before the menu exists;
    /// cachedData is looked up from cachedResults.BattleGuid in Init.
    /// </summary>
    public static BattleResultsModel cachedResults;
    public static BattleDataModel cachedData;

    /// <summary>
    /// Holds BattleManager.Instance as read in Init; OnClose and the tutorial checks in
    /// ShowCharacters use it.
    /// </summary>
    [HideInInspector]
    public BattleManager bm;

    /// <summary>
    /// Set false before waiting on a dialogue or chest popup and set true by NextSequence; a
    /// coroutine polls it once per frame and stays paused until the callback fires.
    /// </summary>
    bool sequenceReady = false;

    /// <summary>
    /// Stores the results before calling DisplayUI, because Init reads cachedResults and returns
    /// without doing anything when it is null.
    /// </summary>
    public static void Show(BattleResultsModel results)
    {
        cachedResults = results;
        DisplayUI("BattleResultsMenu");
    }

    /// <summary>
    /// Hides or zeroes the alpha of every animated widget so the sequences can fade and scale them
    /// in from a known state, fills the trophy and troop text, then starts the sequence for the
    /// battle type.
    /// </summary>
    public override void Init()
    {
        base.Init();
        bm = BattleManager.Instance;

        // This return comes before any widget is reset, so without results the screen keeps
        // whatever state its prefab had.
        if (cachedResults == null)
        {
            return;
        }
        
        ContinueButton.SetActive(false);

        Intro_Campaign.SetActive(false);
        Main_Campaign.SetActive(false);

        Intro_Match.SetActive(false);
        Main_Match.SetActive(false);

        Intro_Duel.SetActive(false);
        Main_Duel.SetActive(false);

        Character1.Disable();
        Character2.Disable();
        Character3.Disable();

        // Places the main panel off screen at twice the screen height below centre; ShowTally
        // tweens it back to zero.
        Main_Panel.transform.localPosition = new Vector3(0, -Screen.height * 2, 0);

        DuelSummary_Keys.alpha = 0;
        DuelSummary_Values.alpha = 0;

        BattleSummary_Keys.alpha = 0;
        BattleSummary_Values.alpha = 0;

        LootCommon.Label.alpha = 0;
        LootRare.Label.alpha = 0;

        BonusAmount.alpha = 0;
        BonusIcon.alpha = 0;

        // With StaticFirst false and StaticText set to a currency icon, each loot label starts
        // from the text "0" and the icon, and AnimateValue in ShowTally changes only the number.
        LootCommon.StaticFirst = false;
        LootRare.StaticFirst = false;

        LootCommon.StaticText = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Orbs);
        LootRare.StaticText = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold);

        LootCommon.DynamicText = "0";
        LootRare.DynamicText = "0";

        Intro_DuelLogo.alpha = 0;

        Intro_Trophy.alpha = 0;
        Intro_Trophies.alpha = 0;

        Intro_Victory.alpha = 0;
        Intro_Flawless.alpha = 0;
        Intro_Defeat.alpha = 0;

        Victory.alpha = 0;
        Flawless.alpha = 0;
        Defeat.alpha = 0;

        Starburst.alpha = 0;

        Intro_Star1_Filled.enabled = false;
        Intro_Star2_Filled.enabled = false;
        Intro_Star3_Filled.enabled = false;

        Star1_Filled.enabled = false;
        Star2_Filled.enabled = false;
        Star3_Filled.enabled = false;

        // Zero trophies shows empty text. A positive count gets a "+" prefix, so 5 shows "+5",
        // while a negative count keeps its own sign, so -3 shows "-3".
        if (cachedResults.TrophyCount == 0)
        {
            Intro_Trophies.text = string.Empty;
            Trophies.text = string.Empty;
        }
        else
        {
            Intro_Trophies.text = (cachedResults.TrophyCount > 0 ? "+" : string.Empty) + cachedResults.TrophyCount.ToString();
            Trophies.text = (cachedResults.TrophyCount > 0 ? "+" : string.Empty) + cachedResults.TrophyCount.ToString();
        }

        // Any entry in PlayerLosses switches the text to the revive prompt, and an empty list
        // shows the flawless message.
        TroopDetails.text = cachedResults.PlayerLosses.Count > 0 ? "Revive Lost Troops:" : "Flawless Victory!";

        {
            // The scale is copied before it is reset to one, because that copy is the target the
            // tween grows the starburst back to over 0.15 seconds.
            Vector3 originalScale = new Vector3(Starburst.cachedTransform.localScale.x, Starburst.cachedTransform.localScale.y, Starburst.cachedTransform.localScale.z);
            Starburst.cachedTransform.localScale = Vector3.one;
            TweenScale.Begin(Starburst.gameObject, 0.15f, originalScale);
        }

        // If no battle data is found, the widgets stay reset, no sequence starts, and the continue
        // button is never shown.
        cachedData = BattleSystem.GetBattleData(cachedResults.BattleGuid);
        if (cachedData == null)
        {
            return;
        }

        // A battle type not listed here starts no sequence.
        switch (cachedData.BattleType)
        {
            case BattleTypes.Campaign:
                Init_Campaign();
                break;

            case BattleTypes.Multiplayer:
                Init_Match();
                break;

            case BattleTypes.PVP:
                Init_Duel();
                break;

            case BattleTypes.WorldEvent:
                Init_WorldEvent();
                break;
        }
    }

    /// <summary>
    /// Also closes the battle manager if Init found one.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();

        if (bm != null)
            bm.OnClose();
    }

    /// <summary>
    /// Fills the battle summary with rounds and difficulty, then runs the campaign victory or
    /// defeat sequence.
    /// </summary>
    void Init_Campaign()
    {
        BattleSummary.SetActive(true);
        DuelSummary.SetActive(false);

        BattleSummary_Keys.text = "Rounds:\nDifficulty:";

        // Difficulty 2 shows "Heroic" and 3 shows "Champion"; any other value, 1 or 0 included,
        // shows "Normal".
        string difficulty = "Normal";
        if (cachedResults.Difficulty == 2)
        {
            difficulty = "Heroic";
        }
        else if (cachedResults.Difficulty == 3)
        {
            difficulty = "Champion";
        }

        BattleSummary_Values.text = cachedResults.Rounds.ToString() + "\n" + difficulty;

        if (cachedResults.Victory)
        {
            StartCoroutine(VictorySequence_Campaign());
        }
        else
        {
            StartCoroutine(DefeatSequence_Campaign());
        }
    }

    /// <summary>
    /// Match results show the winner's name only up to its first '#'. A name such as "Foo#12" shows
    /// as "Foo", and a name with no '#' shows in full.
    /// </summary>
    void Init_Match()
    {
        BattleSummary.SetActive(true);
        DuelSummary.SetActive(false);

        BattleSummary_Keys.text = "Rounds:\nWinner:";
        BattleSummary_Values.text = cachedResults.Rounds.ToString() + "\n" + (cachedResults.Victory ? cachedData.GetPlayerAccount().Name.Split('#')[0] : cachedData.GetOpponentAccount().Name.Split('#')[0]);

        if (cachedResults.Victory)
        {
            StartCoroutine(VictorySequence_Match());
        }
        else
        {
            StartCoroutine(DefeatSequence_Match());
        }
    }

    /// <summary>
    /// Duel results use DuelSummary instead of BattleSummary and show the full account name, '#'
    /// part included.
    /// </summary>
    void Init_Duel()
    {
        BattleSummary.SetActive(false);
        DuelSummary.SetActive(true);

        DuelSummary_Keys.text = "Rounds:\nWinner:";
        DuelSummary_Values.text = cachedResults.Rounds.ToString() + "\n" + (cachedResults.Victory ? cachedData.GetPlayerAccount().Name : cachedData.GetOpponentAccount().Name);

        if (cachedResults.Victory)
        {
            StartCoroutine(VictorySequence_Duel());
        }
        else
        {
            StartCoroutine(DefeatSequence_Duel());
        }
    }

    /// <summary>
    /// This fills the BattleSummary labels while turning on BattleSummary, and it reuses the duel
    /// sequences.
    /// </summary>
    void Init_WorldEvent()
    {
        BattleSummary.SetActive(true);
        DuelSummary.SetActive(false);

        BattleSummary_Keys.text = "Rounds:\nWin Multiplier:";
        BattleSummary_Values.text = cachedResults.Rounds.ToString() + "\n" + (cachedResults.Victory ? cachedData.GetPlayerAccount().Name : cachedData.GetOpponentAccount().Name);

        if (cachedResults.Victory)
        {
            StartCoroutine(VictorySequence_Duel());
        }
        else
        {
            StartCoroutine(DefeatSequence_Duel());
        }
    }

    /// <summary>
    /// Campaign victory: an optional dialogue first, then the intro stars and victory banner pop
    /// in, then a filled star for each loss threshold met, then a key press leads to the tally.
    /// </summary>
    IEnumerator VictorySequence_Campaign()
    {
        // When the stored "lmc" int matches one of six values, a dialogue is shown with
        // NextSequence as its callback; any other value sets the flag at once, so the wait below
        // passes straight through.
        sequenceReady = false;

        if(PlayerPrefs.GetInt("lmc") == 9)
        {
            Account.ShowDialogue(Account.Dialogues.LordBot_4_Defeated, NextSequence);
        }
        else if(PlayerPrefs.GetInt("lmc") == 18)
        {
            Account.ShowDialogue(Account.Dialogues.Big_Chief_4_Defeated, NextSequence);
        }
        else if(PlayerPrefs.GetInt("lmc") == 55)
        {
            Account.ShowDialogue(Account.Dialogues.Urmuk_4_Defeated, NextSequence);
        }
        else if(PlayerPrefs.GetInt("lmc") == 34)
        {
            Account.ShowDialogue(Account.Dialogues.Faceless_Knight_4_Defeated, NextSequence);
        }
        else if(PlayerPrefs.GetInt("lmc") == 43)
        {
            Account.ShowDialogue(Account.Dialogues.Banditron_4_Defeated, NextSequence);
        }
        else if(PlayerPrefs.GetInt("lmc") == 52)
        {
            Account.ShowDialogue(Account.Dialogues.KingDragon_4_Defeated, NextSequence);
        }
        else
        {
            sequenceReady = true;
        }

        while (!sequenceReady)
            yield return null;

        Intro_Campaign.SetActive(true);
        Main_Campaign.SetActive(true);

        // The original scales are copied before any of them is overwritten, because the tweens
        // below need them as targets.
        Vector3 cachedScale_Star1 = new Vector3(Intro_Star1.cachedTransform.localScale.x, Intro_Star1.cachedTransform.localScale.y, Intro_Star1.cachedTransform.localScale.z);
        Vector3 cachedScale_Star2 = new Vector3(Intro_Star2.cachedTransform.localScale.x, Intro_Star2.cachedTransform.localScale.y, Intro_Star2.cachedTransform.localScale.z);
        Vector3 cachedScale_Star3 = new Vector3(Intro_Star3.cachedTransform.localScale.x, Intro_Star3.cachedTransform.localScale.y, Intro_Star3.cachedTransform.localScale.z);
        Vector3 cachedScale_Intro_Victory = new Vector3(Intro_Victory.cachedTransform.localScale.x, Intro_Victory.cachedTransform.localScale.y, Intro_Victory.cachedTransform.localScale.z);
        Vector3 cachedScale_Intro_Flawless = new Vector3(Intro_Flawless.cachedTransform.localScale.x, Intro_Flawless.cachedTransform.localScale.y, Intro_Flawless.cachedTransform.localScale.z);

        Intro_Star1.cachedTransform.localScale = Vector3.one;
        Intro_Star2.cachedTransform.localScale = Vector3.one;
        Intro_Star3.cachedTransform.localScale = Vector3.one;
        // The banner is enlarged tenfold, after its scale was copied, so the tween shrinks it back
        // down onto the screen.
        Intro_Victory.cachedTransform.localScale *= 10;

        yield return new WaitForSeconds(0.15f);
        TweenScale.Begin(Intro_Star1.gameObject, 0.2f, cachedScale_Star1);

        yield return new WaitForSeconds(0.1f);
        TweenScale.Begin(Intro_Star2.gameObject, 0.2f, cachedScale_Star2);

        yield return new WaitForSeconds(0.1f);
        TweenScale.Begin(Intro_Star3.gameObject, 0.2f, cachedScale_Star3);

        yield return new WaitForSeconds(0.1f);
        SoundManager.ExecuteSoundEvent("OnResults");

        TweenAlpha.Begin(Intro_Victory.gameObject, 0.2f, 1);
        TweenScale.Begin(Intro_Victory.gameObject, 0.2f, cachedScale_Intro_Victory);

        // Losing no characters also brings in the flawless banner 0.1 seconds after the victory
        // banner.
        if (cachedResults.PlayerLosses.Count == 0)
        {
            yield return new WaitForSeconds(0.1f);
            SoundManager.ExecuteSoundEvent("OnResults");

            TweenAlpha.Begin(Intro_Flawless.gameObject, 0.2f, 1);
            TweenScale.Begin(Intro_Flawless.gameObject, 0.2f, cachedScale_Intro_Flawless);
        }

        yield return new WaitForSeconds(0.75f);

        // Stars follow the loss count. With 0 losses all three fill; with 1, stars 1 and 2; with
        // 2, only star 1; with 3 or more, none. Each filled star adds a 0.4 second pause.
        if (cachedResults.PlayerLosses.Count < 3)
        {
            SoundManager.ExecuteSoundEvent("OnStar");

            Intro_Star1_Filled.enabled = true;
            Star1_Filled.enabled = true;

            yield return new WaitForSeconds(0.4f);
        }

        if (cachedResults.PlayerLosses.Count < 2)
        {
            SoundManager.ExecuteSoundEvent("OnStar");

            Intro_Star2_Filled.enabled = true;
            Star2_Filled.enabled = true;

            yield return new WaitForSeconds(0.4f);
        }

        if (cachedResults.PlayerLosses.Count < 1)
        {
            SoundManager.ExecuteSoundEvent("OnStar");

            Intro_Star3_Filled.enabled = true;
            Star3_Filled.enabled = true;

            yield return new WaitForSeconds(0.4f);
        }

        // Input.anyKey is true only while a key or mouse button is held, so the sequence waits
        // here for the player's input before going on.
        while (!Input.anyKey)
            yield return null;

        StartCoroutine(ShowTally());
    }

    /// <summary>
    /// Campaign defeat skips the intro panel entirely: it only shows the campaign widgets, waits
    /// 1.25 seconds, and starts the tally.
    /// </summary>
    IEnumerator DefeatSequence_Campaign()
    {
        Main_Campaign.SetActive(true);

        Star1_Filled.enabled = false;
        Star2_Filled.enabled = false;
        Star3_Filled.enabled = false;

        yield return new WaitForSeconds(1.25f);

        StartCoroutine(ShowTally());
    }

    /// <summary>
    /// Match victory animates the trophy, the victory banner, an optional flawless banner and the
    /// trophy count, and adds the trophy change to the account partway through.
    /// </summary>
    IEnumerator VictorySequence_Match()
    {
        Intro_Match.SetActive(true);
        Main_Match.SetActive(true);

        // Scales are copied before the trophy widgets are reset to unit scale and the banner is
        // enlarged tenfold, so the tweens can return each one to its prefab size.
        Vector3 cachedScale_Trophy = new Vector3(Intro_Trophy.cachedTransform.localScale.x, Intro_Trophy.cachedTransform.localScale.y, Intro_Trophy.cachedTransform.localScale.z);
        Vector3 cachedScale_Intro_Trophies = new Vector3(Intro_Trophies.cachedTransform.localScale.x, Intro_Trophies.cachedTransform.localScale.y, Intro_Trophies.cachedTransform.localScale.z);
        Vector3 cachedScale_Intro_Victory = new Vector3(Intro_Victory.cachedTransform.localScale.x, Intro_Victory.cachedTransform.localScale.y, Intro_Victory.cachedTransform.localScale.z);
        Vector3 cachedScale_Intro_Flawless = new Vector3(Intro_Flawless.cachedTransform.localScale.x, Intro_Flawless.cachedTransform.localScale.y, Intro_Flawless.cachedTransform.localScale.z);

        Intro_Trophy.cachedTransform.localScale = Vector3.one;
        Intro_Trophies.cachedTransform.localScale = Vector3.one;
        Intro_Victory.cachedTransform.localScale *= 10;

        yield return new WaitForSeconds(0.15f);
        TweenAlpha.Begin(Intro_Trophy.gameObject, 0.25f, 1);
        TweenScale.Begin(Intro_Trophy.gameObject, 0.25f, cachedScale_Trophy);

        yield return new WaitForSeconds(0.25f);
        SoundManager.ExecuteSoundEvent("OnResults");

        TweenAlpha.Begin(Intro_Victory.gameObject, 0.25f, 1);
        TweenScale.Begin(Intro_Victory.gameObject, 0.25f, cachedScale_Intro_Victory);

        if (cachedResults.PlayerLosses.Count == 0)
        {
            yield return new WaitForSeconds(0.1f);
            SoundManager.ExecuteSoundEvent("OnResults");

            TweenAlpha.Begin(Intro_Flawless.gameObject, 0.2f, 1);
            TweenScale.Begin(Intro_Flawless.gameObject, 0.2f, cachedScale_Intro_Flawless);
        }

        yield return new WaitForSeconds(0.25f);

        TweenAlpha.Begin(Intro_Trophies.gameObject, 0.25f, 1);
        TweenScale.Begin(Intro_Trophies.gameObject, 0.25f, cachedScale_Intro_Trophies);

        // The trophy change is applied here, after the count fades in; a negative TrophyCount
        // lowers Account.Trophies.
        Account.Trophies += cachedResults.TrophyCount;

        yield return new WaitForSeconds(0.25f);

        while (!Input.anyKey)
            yield return null;

        StartCoroutine(ShowTally());
    }

    /// <summary>
    /// Match defeat applies the trophy change at once, with no intro animation, and after 1.25
    /// seconds starts the tally.
    /// </summary>
    IEnumerator DefeatSequence_Match()
    {
        Main_Match.SetActive(true);

        Account.Trophies += cachedResults.TrophyCount;

        yield return new WaitForSeconds(1.25f);

        StartCoroutine(ShowTally());
    }

    /// <summary>
    /// Used both for PVP and for world-event victories: the duel logo and victory banner pop in,
    /// the flawless banner joins them when nothing was lost, and a key press leads to the tally.
    /// </summary>
    IEnumerator VictorySequence_Duel()
    {
        Intro_Duel.SetActive(true);
        Main_Duel.SetActive(true);

        Vector3 cachedScale_Logo = new Vector3(Intro_DuelLogo.cachedTransform.localScale.x, Intro_DuelLogo.cachedTransform.localScale.y, Intro_DuelLogo.cachedTransform.localScale.z);
        Vector3 cachedScale_Intro_Victory = new Vector3(Intro_Victory.cachedTransform.localScale.x, Intro_Victory.cachedTransform.localScale.y, Intro_Victory.cachedTransform.localScale.z);
        Vector3 cachedScale_Intro_Flawless = new Vector3(Intro_Flawless.cachedTransform.localScale.x, Intro_Flawless.cachedTransform.localScale.y, Intro_Flawless.cachedTransform.localScale.z);

        Intro_DuelLogo.cachedTransform.localScale = Vector3.one;
        Intro_Victory.cachedTransform.localScale *= 10;

        yield return new WaitForSeconds(0.15f);
        TweenAlpha.Begin(Intro_DuelLogo.gameObject, 0.25f, 1);
        TweenScale.Begin(Intro_DuelLogo.gameObject, 0.25f, cachedScale_Logo);

        yield return new WaitForSeconds(0.25f);
        SoundManager.ExecuteSoundEvent("OnResults");

        TweenAlpha.Begin(Intro_Victory.gameObject, 0.25f, 1);
        TweenScale.Begin(Intro_Victory.gameObject, 0.25f, cachedScale_Intro_Victory);

        if (cachedResults.PlayerLosses.Count == 0)
        {
            yield return new WaitForSeconds(0.1f);
            SoundManager.ExecuteSoundEvent("OnResults");

            TweenAlpha.Begin(Intro_Flawless.gameObject, 0.2f, 1);
            TweenScale.Begin(Intro_Flawless.gameObject, 0.2f, cachedScale_Intro_Flawless);
        }

        yield return new WaitForSeconds(0.25f);

        while (!Input.anyKey)
            yield return null;

        StartCoroutine(ShowTally());
    }

    /// <summary>
    /// Used both for PVP and for world-event defeats; it makes no change to trophies.
    /// </summary>
    IEnumerator DefeatSequence_Duel()
    {
        Main_Duel.SetActive(true);
        yield return new WaitForSeconds(1.25f);

        StartCoroutine(ShowTally());
    }

    /// <summary>
    /// Slides the intro panel away, shows a chest and any campaign dialogue while waiting on
    /// sequenceReady, brings in the main panel with its result banner, reveals the summary and
    /// loot, then starts ShowCharacters.
    /// </summary>
    IEnumerator ShowTally()
    {
        // A bonus of 50 shows "+50" followed by the gold icon; a bonus of zero or less shows
        // "---".
        BonusAmount.text = cachedResults.BonusLoot > 0 ? ("+" + cachedResults.BonusLoot.ToString() + DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold)) : "---";
        // Moves the intro panel one screen height up, off the top of the screen.
        TweenPosition.Begin(Intro_Panel, 0.25f, new Vector3(0, Screen.height, 0));
        yield return new WaitForSeconds(0.25f);

        // A chest popup opens only on victory with a chest whose type is not None, and the tally
        // waits until its callback sets sequenceReady.
        if (cachedResults.Victory)
        {
            if (cachedResults.RewardChest != null)
            {
                if (cachedResults.RewardChest.ChestType != TorlaNex.MightAndMayhem.Client.Models.ChestTypes.None)
                {
                    sequenceReady = false;

                    TreasureChest chest = cachedResults.RewardChest;
                    iChest.Show(chest, false, NextSequence);

                    while (!sequenceReady)
                        yield return null;
                }
            }
        }

        // A campaign post-chest dialogue is chosen by the same stored "lmc" values as the victory
        // dialogue. It is checked on defeat too, and other values let the tally go on at once.
        if (cachedData.BattleType == BattleTypes.Campaign)
        {
            sequenceReady = false;

            if(PlayerPrefs.GetInt("lmc") == 9)
            {
                Account.ShowDialogue(Account.Dialogues.LordBot_5_PostChest, NextSequence);
            }
            else if(PlayerPrefs.GetInt("lmc") == 18)
            {
                Account.ShowDialogue(Account.Dialogues.Big_Chief_5_PostChest, NextSequence);
            }
            else if(PlayerPrefs.GetInt("lmc") == 55)
            {
                Account.ShowDialogue(Account.Dialogues.Urmuk_5_PostChest, NextSequence);
            }
            else if(PlayerPrefs.GetInt("lmc") == 34)
            {
                Account.ShowDialogue(Account.Dialogues.Faceless_Knight_5_PostChest, NextSequence);
            }
            else if(PlayerPrefs.GetInt("lmc") == 43)
            {
                Account.ShowDialogue(Account.Dialogues.Banditron_5_PostChest, NextSequence);
            }
            else if(PlayerPrefs.GetInt("lmc") == 52)
            {
                Account.ShowDialogue(Account.Dialogues.KingDragon_5_PostChest, NextSequence);
            }
            else
            {
                sequenceReady = true;
            }

            while (!sequenceReady)
                yield return null;
        }

        // Brings the main panel from its starting position two screen heights down to the centre.
        TweenPosition.Begin(Main_Panel, 0.25f, Vector3.zero);
        yield return new WaitForSeconds(0.15f);

        if (cachedResults.Victory)
        {
            Vector3 cachedScale_Victory = new Vector3(Victory.cachedTransform.localScale.x, Victory.cachedTransform.localScale.y, Victory.cachedTransform.localScale.z);
            Vector3 cachedScale_Flawless = new Vector3(Flawless.cachedTransform.localScale.x, Flawless.cachedTransform.localScale.y, Flawless.cachedTransform.localScale.z);

            // Here the enlargement is fivefold, against tenfold for the intro banners; the copied
            // scale is taken first so the tween can shrink it back.
            Victory.cachedTransform.localScale *= 5;

            TweenAlpha.Begin(Victory.gameObject, 0.25f, 1);
            TweenScale.Begin(Victory.gameObject, 0.25f, cachedScale_Victory);
            SoundManager.ExecuteSoundEvent("OnResults");

            if (cachedResults.PlayerLosses.Count == 0)
            {
                yield return new WaitForSeconds(0.1f);
                SoundManager.ExecuteSoundEvent("OnResults");

                TweenAlpha.Begin(Flawless.gameObject, 0.2f, 1);
                TweenScale.Begin(Flawless.gameObject, 0.2f, cachedScale_Flawless);
            }
        }
        else
        {
            Vector3 cachedScale_Defeat = new Vector3(Defeat.cachedTransform.localScale.x, Defeat.cachedTransform.localScale.y, Defeat.cachedTransform.localScale.z);
            Defeat.cachedTransform.localScale *= 5;

            TweenAlpha.Begin(Defeat.gameObject, 0.25f, 1);
            TweenScale.Begin(Defeat.gameObject, 0.25f, cachedScale_Defeat);
        }

        yield return new WaitForSeconds(0.15f);

        // Only PVP fades in the duel summary. Every other type fades in the battle summary and
        // animates the loot. World events fill BattleSummary and take this battle-summary branch.
        if (cachedData.BattleType == BattleTypes.PVP)
        {
            TweenAlpha.Begin(DuelSummary_Keys.gameObject, 0.3f, 1);
            TweenAlpha.Begin(DuelSummary_Values.gameObject, 0.3f, 1);
        }
        else
        {
            TweenAlpha.Begin(BattleSummary_Keys.gameObject, 0.3f, 1);
            TweenAlpha.Begin(BattleSummary_Values.gameObject, 0.3f, 1);

            yield return new WaitForSeconds(0.15f);

            TweenAlpha.Begin(LootCommon.gameObject, 0.3f, 1);
            TweenAlpha.Begin(LootRare.gameObject, 0.3f, 1);

            yield return new WaitForSeconds(0.15f);

            // RewardChest may be null on any result, so the loot animates only when a chest is
            // present.
            if (cachedResults.RewardChest != null)
            {
                LootCommon.AnimateValue(cachedResults.RewardChest.Orbs);
                LootRare.AnimateValue(cachedResults.RewardChest.Gold);
            }

            yield return new WaitForSeconds(0.15f);

            TweenAlpha.Begin(BonusIcon.gameObject, 0.3f, 0.3f);
            TweenAlpha.Begin(BonusAmount.gameObject, 0.3f, 1);
        }

        // The character slots start only after the summary and loot have begun to fade in.
        yield return new WaitForSeconds(0.15f);
        
        StartCoroutine(ShowCharacters());
    }

    /// <summary>
    /// Fills the three character slots from the player's team, marking each one found in
    /// PlayerLosses, then shows the continue button, runs the tutorial checks and may open an offer
    /// popup.
    /// </summary>
    IEnumerator ShowCharacters()
    {
        int charID = 0;
        
        if (cachedData != null)
        {
            charID = 0;

            // Each slot is filled only when the team has enough members and the account owns that
            // character, and the 0.25 second pause happens only for a filled slot. A team of one
            // fills only Character2.
            if (cachedData.GetPlayerAccount().Team.Characters.Count > 1)
            {
                charID = cachedData.GetPlayerAccount().Team.Characters[1].CharacterID;

                if (Account.HasCharacter(charID))
                {
                    Character1.Set(Account.Characters[charID], cachedResults.PlayerLosses.Contains(charID));
                    yield return new WaitForSeconds(0.25f);
                }
            }

            if (cachedData.GetPlayerAccount().Team.Characters.Count > 0)
            {
                charID = cachedData.GetPlayerAccount().Team.Characters[0].CharacterID;

                if (Account.HasCharacter(charID))
                {
                    Character2.Set(Account.Characters[charID], cachedResults.PlayerLosses.Contains(charID));
                    yield return new WaitForSeconds(0.25f);
                }
            }

            if (cachedData.GetPlayerAccount().Team.Characters.Count > 2)
            {
                charID = cachedData.GetPlayerAccount().Team.Characters[2].CharacterID;

                if (Account.HasCharacter(charID))
                {
                    Character3.Set(Account.Characters[charID], cachedResults.PlayerLosses.Contains(charID));
                    yield return new WaitForSeconds(0.25f);
                }
            }
        }
        else
        {
            // Without battle data the coroutine ends here, so the continue button stays hidden.
            yield break;
        }

        yield return new WaitForSeconds(0.25f);

        // The button is shown before the tutorial and offer popups below are opened.
        ContinueButton.SetActive(true);

        //CHECK FOR TALLY DIALOGUE
        if (bm.IsDeadPersonOnTeam(bm.CachedBattleData.GetPlayerAccount().ID))
        {
            // Counts the player's team members managed by the battle manager that are dead and not
            // elite.
            int RemainingChar = 0;
            foreach (CharacterManager cm in bm.CharacterManagers)
            {
                if (bm.CachedBattleData.GetPlayerAccount().ID == cm.CachedAccount.ID && cm.isDead && cm.CachedCharacter.IsElite() == false)
                {
                    RemainingChar++;
                }
            }

            // With a team of three, one or two such characters trigger DeadCharacterTally01. With
            // a team of two, only one does, because 2 < 2 is false.
            if (RemainingChar == 1 || (RemainingChar == 2 && RemainingChar < bm.CachedBattleData.GetPlayerAccount().Team.Characters.Count))
            {
                TutorialManager.Instance.DeadCharacterTally01();
            }

            // The defeat tally runs when the count reaches the team size. With a team of one, a
            // single dead character meets both this check and the one above.
            if (RemainingChar >= bm.CachedBattleData.GetPlayerAccount().Team.Characters.Count)
            {
                TutorialManager.Instance.DefeatedTallyScreen();

                // Losses are capped at 3. Going from 1 to 2 shows screen 03, going from 2 to 3
                // shows screen 04, and once the count is 3 every later defeat shows screen 04
                // again.
                if(TutorialManager.Instance.losses < 3)
                {
                    TutorialManager.Instance.losses ++;
                }

                if(TutorialManager.Instance.losses == 2)
                {
                    TutorialManager.Instance.DefeatedTallyScreen03();
                }

                if(TutorialManager.Instance.losses == 3)
                {
                    TutorialManager.Instance.DefeatedTallyScreen04();
                }
            }
        }

        // Four "lmc" values open an elite offer with GotoBarracks as the callback; 55 and any
        // value not listed open nothing.
        switch (PlayerPrefs.GetInt("lmc"))
        {
            case 9:
                ModalSpecialOffer_Elite.Show(23, GotoBarracks);
                break;
            case 18:
                ModalSpecialOffer_Elite.Show(43, GotoBarracks);
                break;
            case 55:
                break;
            case 34:
                ModalSpecialOffer_Elite.Show(34, GotoBarracks);
                break;
            case 43:
                ModalSpecialOffer_Elite.Show(24, GotoBarracks);
                break;
        }
    }

    /// <summary>
    /// Callback handed to dialogues and the chest popup; it releases whichever coroutine is waiting
    /// on sequenceReady.
    /// </summary>
    void NextSequence()
    {
        sequenceReady = true;
    }

    /// <summary>
    /// Revives one lost character from a result slot. It goes on only if the account owns the
    /// character, the character is listed in this battle's losses, its data is not null, and it is
    /// not already deployable.
    /// </summary>
    void ReviveTroop(iResultsCharacter node)
    {
        if (!Account.HasCharacter(node._ID))
        {
            return;
        }

        if (!cachedResults.PlayerLosses.Contains(node._ID))
        {
            return;
        }

        CharacterData cd = Account.Characters[node._ID];
        if (cd == null)
        {
            return;
        }

        if (cd.IsDeployable)
        {
            return;
        }

        // The sound plays before the revive is tried, so it is heard even when ReviveCharacter
        // returns false.
        SoundManager.ExecuteSoundEvent("OnRevive");

        // The slot is redrawn as not lost only when the revive succeeds.
        if (Account.ReviveCharacter(node._ID))
        {
            node.Set(cd, false);
        }
    }

    /// <summary>
    /// Callback for the elite offer popup opened in ShowCharacters.
    /// </summary>
    void GotoBarracks()
    {
        BarracksMenu.Show();
    }

    /// <summary>
    /// Handles only buttons of class iButton. The three character types are cast to
    /// iResultsCharacter and sent to ReviveTroop, and "continue" leaves the results screen.
    /// </summary>
    public override void ButtonPressed(iButton button)
    {
        switch (button._CLASS)
        {
            case iManager.iCLASS.iButton:
                switch (button._TYPE)
                {
                    // The cast assumes that buttons of these types are iResultsCharacter
                    // components; any other component would throw here.
                    case "character1":
                        {
                            iResultsCharacter node = (iResultsCharacter)button;
                            ReviveTroop(node);
                        }
                        break;

                    case "character2":
                        {
                            iResultsCharacter node = (iResultsCharacter)button;
                            ReviveTroop(node);
                        }
                        break;

                    case "character3":
                        {
                            iResultsCharacter node = (iResultsCharacter)button;
                            ReviveTroop(node);
                        }
                        break;

                    // Continue reads cachedData.BattleType, so it relies on the battle data found
                    // in Init; the button is only shown after ShowCharacters has run with that
                    // data.
                    case "continue":
                        SoundManager.ExecuteSoundEvent("MenuClick");

                        TutorialManager.InBattle = false;

                        // World events return to the world event menu. InBattle is cleared first.
                        switch (cachedData.BattleType)
                        {
                            case BattleTypes.Campaign:
                                {
                                    BattleMapMenu.Show();
                                }
                                break;

                            case BattleTypes.Multiplayer:
                                {
                                    MultiplayerMenu.Show();
                                }
                                break;

                            case BattleTypes.PVP:
                                {
                                    MainMenu.Show();
                                }
                                break;

                            case BattleTypes.WorldEvent:
                                {
                                    WorldEventMenu.Show();
                                }
                                break;
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// A context press does the same as a normal press.
    /// </summary>
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
