/*
 * Shows the arena battle result screen as a timed sequence of coroutines. Show stores the results
 * in a static field and opens the screen. Init then hides every element, reads the battle data by
 * its guid and starts the victory or defeat intro. The intro hands off to ShowTally, which raises
 * the loot and banner, and then to ShowCharacters, which fills the three character slots and
 * finally enables Continue. Trophies and bonus gold are added to the account during these steps,
 * and the character slots can revive lost troops through ButtonPressed.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;
using System.Collections;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

public class BattleResults_Arena : iManager
{
    /** Battle Outcome note **/
    public UILabel BattleSummary;

    /** trophy count note **/
    public UILabel Trophies;

    public UILabel TroopDetails;

    /** gold count **/
    public iLabel LootGold;

    /** orb count **/
    public iLabel LootOrbs;

    /** Bonus coins ammount **/
    public UILabel BonusAmount;

    public UISprite Flawless;

    public UISprite Victory;

    public UISprite Defeat;

    public UISprite Starburst;

    public UISprite Trophy;

    public UISprite BonusIcon;

    public UISprite Intro_Flawless;

    public UISprite Intro_Victory;

    public UISprite Intro_Defeat;

    public UISprite Intro_Trophy;

    public UILabel Intro_Trophies;

    // player characters
    public iResultsCharacter Character1;

    public iResultsCharacter Character2;

    public iResultsCharacter Character3;

    public GameObject ContinueButton;

    public GameObject Main_Panel;

    public GameObject Main_Panel_Characters;

    public GameObject Intro_Panel;

    /// <summary>
    /// Static so that Show can store the results before the screen exists; Init and every later
    /// coroutine read them from here.
    /// </summary>
    public static BattleResultsModel cachedResults;
    public static BattleDataModel cachedData;

    [HideInInspector]
    public BattleManager bm;

    /// <summary>
    /// Set to false before showing a modal and set to true by the NextSequence callback; the
    /// coroutine polls it each frame to wait for the modal to finish.
    /// </summary>
    bool sequenceReady;

    private static System.Collections.Generic.Dictionary<string, int> td;

    /// <summary>
    /// Must be called before the screen opens, because Init does nothing visible when cachedResults
    /// is null.
    /// </summary>
    public static void Show(BattleResultsModel results)
    {
        cachedResults = results;
        DisplayUI("BattleResults_Arena");
    }

    public override void Init()
    {
        base.Init();
        bm = BattleManager.Instance;

        // With no results the screen stays in its editor state and no sequence starts.
        if (cachedResults == null) return;

        ContinueButton.SetActive(false);

        Character1.Disable();
        Character2.Disable();
        Character3.Disable();

        // Starts the main panel two screen heights below centre so that ShowTally can slide it to
        // zero later.
        Main_Panel.transform.localPosition = new Vector3(0, -Screen.height * 2, 0);
        BattleSummary.alpha = 0;

        LootOrbs.Label.alpha = 0;
        LootGold.Label.alpha = 0;

        BonusAmount.alpha = 0;
        BonusIcon.alpha = 0;

        // The counters start at "0" with the currency icon placed after the number, ready for
        // AnimateValue in ShowTally.
        LootOrbs.StaticFirst = false;
        LootGold.StaticFirst = false;
        LootOrbs.StaticText = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Orbs);
        LootGold.StaticText = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold);
        LootOrbs.DynamicText = "0";
        LootGold.DynamicText = "0";

        Intro_Trophy.alpha = 0;
        Intro_Trophies.alpha = 0;
        Intro_Victory.alpha = 0;
        Intro_Flawless.alpha = 0;
        Intro_Defeat.alpha = 0;

        Victory.alpha = 0;
        Flawless.alpha = 0;
        Defeat.alpha = 0;
        Starburst.alpha = 0;

        // A change of zero shows no text; a positive count gets a sign, so 12 gives "+12", while
        // -5 already carries its minus and shows "-5".
        if (cachedResults.TrophyCount == 0)
        {
            Intro_Trophies.text = string.Empty;
            Trophies.text = string.Empty;
        }
        else
        {
            Intro_Trophies.text = (cachedResults.TrophyCount > 0? "+" : string.Empty) + cachedResults.TrophyCount.ToString();
            Trophies.text = (cachedResults.TrophyCount > 0 ? "+" : string.Empty) + cachedResults.TrophyCount.ToString();
        }

        // Any lost character switches the caption to the revive prompt, which matches the slots
        // that ReviveTroop acts on.
        TroopDetails.text = cachedResults.PlayerLosses.Count > 0 ? "Revive Lost Troops:" : "Flawless Victory!";

        // Saves the designed scale, resets it to one, and tweens back to the saved scale over
        // 0.15s for a short pop.
        Vector3 cachedScale_starburst = new Vector3(Starburst.cachedTransform.localScale.x, Starburst.cachedTransform.localScale.y, Starburst.cachedTransform.localScale.z);
        Starburst.cachedTransform.localScale = Vector3.one;
        TweenScale.Begin(Starburst.gameObject, 0.15f, cachedScale_starburst);

        // If no battle data is found the coroutines never start, so the intro stays hidden and
        // Continue never appears.
        cachedData = BattleSystem.GetBattleData(cachedResults.BattleGuid);
        if (cachedData == null) return;

        // Shows the round count, then the winner's account name cut at the first '#', so "Hero#42"
        // becomes "Hero".
        BattleSummary.text = cachedResults.Rounds.ToString() + "\n"
            + (cachedResults.Victory ? cachedData.GetPlayerAccount().Name.Split('#')[0] : cachedData.GetOpponentAccount().Name.Split('#')[0]); // wins by

        if (cachedResults.Victory)     
            StartCoroutine(VictorySequence());      
        else      
            StartCoroutine(DefeatSequence());       
    }

    public override void OnClose()
    {
        base.OnClose();

        // Passes the close on to the battle manager so that it can tear down its own state.
        if (bm != null) bm.OnClose();
    }

    // show victory, trophies to gain, characters with their status
    IEnumerator VictorySequence()
    {
        // The special dialogue plays only in arena battles against a lone opponent with this
        // character ID above level 100.
        if (cachedData.BattleType == BattleTypes.Arena
            && cachedData.Player2.Team.Characters.Count == 1
            && cachedData.Player2.Team.Characters[0].CharacterID == 1065
            && cachedData.Player2.Team.Characters[0].Level > 100)
        {
            sequenceReady = false;

            ModalCharacterDialogue.Show(
                new[] { new CharacterDialogue(DialogueCharacters.DragonoTronX, new[] { "My purpose was destruction.", "But defeat...\nthis must be what you call vacation." }, Alignment.LEFT) },                
                NextSequence);

            // Waits one frame at a time until the dialogue calls NextSequence.
            while (!sequenceReady)
                yield return null;
        }

        // Each intro element's designed scale is saved before it is changed, so the tweens can
        // return it to that size.
        Vector3 cachedScale_Trophy = new Vector3(Intro_Trophy.cachedTransform.localScale.x, Intro_Trophy.cachedTransform.localScale.y, Intro_Trophy.cachedTransform.localScale.z);
        Vector3 cachedScale_Intro_Trophies = new Vector3(Intro_Trophies.cachedTransform.localScale.x, Intro_Trophies.cachedTransform.localScale.y, Intro_Trophies.cachedTransform.localScale.z);

        Vector3 cachedScale_Intro_Victory = new Vector3(Intro_Victory.cachedTransform.localScale.x, Intro_Victory.cachedTransform.localScale.y, Intro_Victory.cachedTransform.localScale.z);
        Vector3 cachedScale_Intro_Flawless = new Vector3(Intro_Flawless.cachedTransform.localScale.x, Intro_Flawless.cachedTransform.localScale.y, Intro_Flawless.cachedTransform.localScale.z);

        Intro_Trophy.cachedTransform.localScale = Vector3.one;
        Intro_Trophies.cachedTransform.localScale = Vector3.one;

        // Victory starts at ten times its size and shrinks to its saved scale as it fades in.
        Intro_Victory.cachedTransform.localScale *= 10;
        yield return new WaitForSeconds(0.15f);
        TweenAlpha.Begin(Intro_Trophy.gameObject, 0.25f, 1);
        TweenScale.Begin(Intro_Trophy.gameObject, 0.25f, cachedScale_Trophy);
        yield return new WaitForSeconds(0.25f);

        SoundManager.ExecuteSoundEvent("OnResults");
        TweenAlpha.Begin(Intro_Victory.gameObject, 0.25f, 1);
        TweenScale.Begin(Intro_Victory.gameObject, 0.25f, cachedScale_Intro_Victory);

        // The flawless badge and a second sound play only when no characters were lost.
        if (cachedResults.PlayerLosses.Count == 0 )
        {
            yield return new WaitForSeconds(0.1f);
            SoundManager.ExecuteSoundEvent("OnResults");
            TweenAlpha.Begin(Intro_Flawless.gameObject, 0.2f, 1);
            TweenScale.Begin(Intro_Flawless.gameObject, 0.2f, cachedScale_Intro_Flawless);
        }

        yield return new WaitForSeconds(0.25f);
        TweenAlpha.Begin(Intro_Trophies.gameObject, 0.25f, 1);
        TweenScale.Begin(Intro_Trophies.gameObject, 0.25f, cachedScale_Intro_Trophies);
        // Adds the trophy change to the account once the trophy count is shown; a negative count
        // lowers the total.
        Account.Trophies += cachedResults.TrophyCount;

        yield return new WaitForSeconds(0.25f);
        // Holds the intro until any key or touch, then moves on to the tally.
        while (!Input.anyKey)
            yield return null;

        StartCoroutine(ShowTally());
    }

    // show defeat
    IEnumerator DefeatSequence()
    {      
        // On defeat, trophies are applied at once, before any dialogue.
        Account.Trophies += cachedResults.TrophyCount;

        if (cachedData.BattleType == BattleTypes.Arena
            && cachedData.Player2.Team.Characters.Count == 1
            && cachedData.Player2.Team.Characters[0].CharacterID == 1065
            && cachedData.Player2.Team.Characters[0].Level > 100)
        {
            sequenceReady = false;

            ModalCharacterDialogue.Show(
                new[] { new CharacterDialogue(DialogueCharacters.DragonoTronX, new[] { "Another victory, but celebration...", "It is not in my DNA\n...or my programming." }, Alignment.LEFT) },
                NextSequence);

            while (!sequenceReady)
                yield return null;
        }

        // The victory intro is skipped; after a 1.25s pause the tally follows.
        Intro_Panel.SetActive(false);
        yield return new WaitForSeconds(1.25f);
        StartCoroutine(ShowTally());
    }

    IEnumerator ShowTally()
    {
        // Update the rewards
        BonusAmount.text = cachedResults.BonusLoot > 0 ? ("+" + cachedResults.BonusLoot.ToString() + DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold)) : "---";
        // Bonus gold is credited before it is animated; the label shows "---" when the bonus is
        // zero or less, or "+40" with the gold icon for 40.
        Account.Gold += cachedResults.BonusLoot;

        // Slides the intro panel up by one screen height to clear it before the main panel comes
        // in.
        TweenPosition.Begin(Intro_Panel, 0.25f, new Vector3(0, Screen.height, 0)); // hide panel 
        yield return new WaitForSeconds(0.25f);

        // The chest popup shows only on a victory with a real chest, and the tally waits until the
        // popup calls NextSequence.
        if (cachedResults.Victory && cachedResults.RewardChest != null  && cachedResults.RewardChest.ChestType != ChestTypes.None)
        {
            sequenceReady = false;
            var chest = cachedResults.RewardChest;
            iChest.Show(chest, false, NextSequence);

            while (!sequenceReady)
                yield return null;
        }

        // Brings the main panel from its start position set in Init to the centre.
        TweenPosition.Begin(Main_Panel, 0.25f, Vector3.zero);
        yield return new WaitForSeconds(0.15f);
        // play victory/ defeat animation
        if (cachedResults.Victory) // Tally up Rewards
        {
            Vector3 cachedScale_Victory = new Vector3(Victory.cachedTransform.localScale.x, Victory.cachedTransform.localScale.y, Victory.cachedTransform.localScale.z);
            Vector3 cachedScale_Flawless = new Vector3(Flawless.cachedTransform.localScale.x, Flawless.cachedTransform.localScale.y, Flawless.cachedTransform.localScale.z);

            // The result banner starts five times larger and shrinks to its designed scale while
            // fading in.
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
        TweenAlpha.Begin(BattleSummary.gameObject, 0.3f, 1);

        yield return new WaitForSeconds(0.15f);
        TweenAlpha.Begin(LootOrbs.gameObject, 0.3f, 1);
        TweenAlpha.Begin(LootGold.gameObject, 0.3f, 1);

        yield return new WaitForSeconds(0.15f);

        // Without a reward chest the loot counters stay at "0".
        if (cachedResults.RewardChest != null)
        {
            LootOrbs.AnimateValue(cachedResults.RewardChest.Orbs);
            LootGold.AnimateValue(cachedResults.RewardChest.Gold);
        }

        yield return new WaitForSeconds(0.15f);
        // The bonus icon fades only to 0.3 alpha, while its amount fades to full.
        TweenAlpha.Begin(BonusIcon.gameObject, 0.3f, 0.3f);
        TweenAlpha.Begin(BonusAmount.gameObject, 0.3f, 1);

        yield return new WaitForSeconds(0.15f);
        StartCoroutine(ShowCharacters());
    }

    IEnumerator ShowCharacters()
    {
        // Stops here if no battle data is found, so the slots and the Continue button stay hidden.
        if (cachedData == null) yield break;

        // The team's second character fills Character1, the first fills Character2 and the third
        // fills Character3. Slots whose character is not on the account stay disabled, and each
        // filled slot adds a 0.25s pause.
        int cid = 0;
        if (cachedData.GetPlayerAccount().Team.Characters.Count > 1)
        {
            cid = cachedData.GetPlayerAccount().Team.Characters[1].CharacterID;
            if (Account.HasCharacter(cid))
            {
                Character1.Set(Account.Characters[cid], cachedResults.PlayerLosses.Contains(cid));
                yield return new WaitForSeconds(0.25f);
            }
        }

        if (cachedData.GetPlayerAccount().Team.Characters.Count > 0)
        {
            cid = cachedData.GetPlayerAccount().Team.Characters[0].CharacterID;
            if (Account.HasCharacter(cid))
            {
                Character2.Set(Account.Characters[cid], cachedResults.PlayerLosses.Contains(cid));
                yield return new WaitForSeconds(0.25f);
            }
        }

        if (cachedData.GetPlayerAccount().Team.Characters.Count > 2)
        {
            cid = cachedData.GetPlayerAccount().Team.Characters[2].CharacterID;
            if (Account.HasCharacter(cid))
            {
                Character3.Set(Account.Characters[cid], cachedResults.PlayerLosses.Contains(cid));
                yield return new WaitForSeconds(0.25f);
            }
        }

        yield return new WaitForSeconds(0.25f);

        // Continue appears only after the character slots, so the screen cannot be left partway
        // through the tally.
        ContinueButton.SetActive(true);

        // The Tutorial thing
        if (cachedResults.PlayerLosses.Count >= bm.CachedBattleData.GetPlayerAccount().Team.Characters.Count)
        {
            // This branch runs when the losses are at least the team size, read from the battle
            // manager's cached data. It counts the loss, and the second and third such losses each
            // trigger one more tutorial step.
            TutorialManager.Instance.DefeatedTallyScreen();
            TutorialManager.Instance.losses++;
            if (TutorialManager.Instance.losses == 2)
            {
                TutorialManager.Instance.DefeatedTallyScreen03(); 
            }
            if ( TutorialManager.Instance.losses == 3) 
            {
                TutorialManager.Instance.DefeatedTallyScreen04();
            }
        }
        else if (cachedResults.PlayerLosses.Count > 0) // If any characters lost, as opposed to all
        {
            // Reached when some but not all characters were lost.
            TutorialManager.Instance.DeadCharacterTally01();
        }
    }

    /// <summary>
    /// Shared callback for the dialogue and chest popups; it releases whichever coroutine is
    /// polling sequenceReady.
    /// </summary>
    void NextSequence()
    {
        sequenceReady = true;
    }

    /// <summary>
    /// Revives only a character that the account owns, that is in this battle's loss list and that
    /// is not deployable now. The slot is redrawn as alive only if Account.ReviveCharacter reports
    /// success.
    /// </summary>
    void ReviveTroop(iResultsCharacter node)
    {
        // Guards the dictionary lookup below against IDs the account lacks.
        if (!Account.HasCharacter(node._ID)) return;
        if (!cachedResults.PlayerLosses.Contains(node._ID)) return;

        var c = Account.Characters[node._ID];
        if (c == null) return;
        if (c.IsDeployable) return;

        SoundManager.ExecuteSoundEvent("OnRevive");
        if (Account.ReviveCharacter(node._ID))
            node.Set(c, false);
    }

    void GotoBarracks()
    {
        BarracksMenu.Show();
    }

    public override void ButtonPressed(iButton button)
    {        
        if (button._CLASS == iManager.iCLASS.iButton)
        {
            switch (button._TYPE)
            {
                // The three slot types are handled in the same way; each is cast to
                // iResultsCharacter to reach its character ID.
                case "character1":
                    var chButton = (iResultsCharacter)button;
                    ReviveTroop(chButton);
                    break;
                case "character2":
                    var chButton2 = (iResultsCharacter)button;
                    ReviveTroop(chButton2);
                    break;
                case "character3":
                    var chButton3 = (iResultsCharacter)button;
                    ReviveTroop(chButton3);
                    break;
                // Clears the in-battle tutorial flag before returning to the multiplayer menu.
                case "continue": // back to multiplayer menu
                    SoundManager.ExecuteSoundEvent("MenuClick");
                    TutorialManager.InBattle = false;
                    MultiplayerMenu.Show();
                    break;
            }
        }
    }
    /// <summary>
    /// Context presses run the same actions as normal presses.
    /// </summary>
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
