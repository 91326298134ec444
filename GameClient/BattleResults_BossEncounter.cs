/*
 * Shows the results of a boss encounter: the alliance summary, battle type, difficulty, rounds,
 * the player's role, total damage, the top fighter, a victory or defeat banner, and one animated
 * node per owned character that fought. Awake fills the static parts and clones a node per
 * character. ShowTally then waits for battle processing and, if a battle manager is present, for a
 * tap before sliding the panel in. ShowCharacters runs every node and reveals Continue once all
 * have finished. Tapping a fallen character tries to revive it, and destroying the screen unloads
 * the battle manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class BattleResults_BossEncounter : UI_Menu
{
	#region Public Members
    public LocalizedText AllianceMembersOnline;
    public LocalizedText AllianceTrophies;
    public RawImage AllianceFlag1;
    public RawImage AllianceFlag2;
    public RawImage AllianceFlag3;

    public LocalizedText TroopDetails;
    public LocalizedText BattleType;
    public LocalizedText Difficulty;
    public LocalizedText Rounds;
    public LocalizedText BattleRole;
    public LocalizedText TotalDamage;
    public LocalizedText TopFighter;

    public GameObject Victory;
    public GameObject Defeat;

    public GameObject CharacterTemplate;
    public GameObject ContinueButton;
    public GameObject Main_Panel;
    public GameObject TapToContinue;

    public Transform BackgroundContainer;

    public static BattleResults_BossEncounter ActiveInstance;
	#endregion
		
	#region Private Members
    private bool sequenceReady = false;
    private RectTransform ActiveBackground;

    /// <summary>
    /// One entry per cloned node. BuildTallyCharacters fills it and ShowCharacters polls it.
    /// </summary>
    private List<BattleResults_ResultsCharacter> TallyCharacters = new List<BattleResults_ResultsCharacter>();
    #endregion
    		
    #region Creation Methods
    public static void Show()
    {
        if (ActiveInstance != null) { return; }

        UI_Menu.Display("BattleResults_BossEncounter");
    }

    public static void Hide()
    {
        if (ActiveInstance == null) { return; }

        ActiveInstance.Close();
    }
    #endregion

    #region Unity Methods
    protected override void Awake()
	{
        base.Awake();

        ActiveInstance = this;

		// Result record for this account; its Losses list marks which characters fell.
		var playerModel = BattleSystem.CurrentBattle.BattleResults.GetAccountModel(Account.AccountID);

        //Create background object
        if (BattleManager.Instance == null && BackgroundContainer != null)
        {
            if (ActiveBackground != null)
            {
                GameObject.Destroy(ActiveBackground.gameObject);
            }

            // Added only when BattleManager has no instance. Zero position and size delta fit it
            // to its anchors inside the container.
            GameObject obj = Instantiate(Resources.Load("UI/LoadingScreens/Tally") as GameObject) as GameObject;
            ActiveBackground = obj.GetComponent<RectTransform>();

            ActiveBackground.SetParent(BackgroundContainer);
            ActiveBackground.localScale = Vector3.one;
            ActiveBackground.anchoredPosition = Vector2.zero;
            ActiveBackground.sizeDelta = Vector2.zero;
        }

        // Parks the panel two screen heights below centre; ShowTally later tweens it back to zero.
        Main_Panel.transform.localPosition = new Vector3(0, -Screen.height * 2, 0);
		// The template stays hidden, and each clone is activated in AddTallyCharacterNode.
		CharacterTemplate.SetActive(false);
        ContinueButton.SetActive(false);
        TapToContinue.SetActive(false);

		if (Account.Alliance != null)
		{
            AllianceMembersOnline.SetText(Account.Alliance.Members.Count.ToString());
            AllianceTrophies.SetText(Account.Alliance.AllianceTrophies.ToString());
			DisplayUtils.SetAllianceFlag(Account.Alliance.FlagData, AllianceFlag1, AllianceFlag2, AllianceFlag3);
		}
		else
		{
            AllianceMembersOnline.SetText("---");
            AllianceTrophies.SetText("---");
            AllianceFlag1.enabled = false;
            AllianceFlag2.enabled = false;
            AllianceFlag3.enabled = false;
		}

        // Any loss at all selects the wounded text.
        TroopDetails.SetText(playerModel.Losses.Count > 0 ? _.battle_results_boss_wounded : _.battle_results_boss_healthy);

        BuildTallyCharacters();

        StartCoroutine(ShowTally());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (ActiveInstance == this)
        {
            ActiveInstance = null;
        }

        // The battle manager is unloaded whenever this screen is destroyed, whichever way it was
        // closed.
        BattleManager.Unload();
    }
    #endregion
		
	#region Private Methods

    private void NextSequence()
    {
        sequenceReady = true;
    }

    /// <summary>
    /// Proceeds only for a character the account owns, that fell in this battle, that has data and
    /// that is not already deployable. The revive sound plays before Account.ReviveCharacter is
    /// tried, so it also plays when that call fails. On success the node is reset to its living
    /// state and run again.
    /// </summary>
    private void ReviveTroop(UnityEngine.GameObject obj)
    {
        System.Guid guid = obj.GetGuid();
        if (!Account.HasCharacter(guid))
        {
            return;
        }

        var playerModel = BattleSystem.CurrentBattle.BattleResults.GetAccountModel(Account.AccountID);

        if (!playerModel.Losses.Contains(guid))
        {
            return;
        }

        TorlaNex.MightAndMayhem.Client.Data.CharacterData data = Account.GetCharacterByGuid(guid);
        if (data == null)
        {
            return;
        }

        if (data.IsDeployable)
        {
            return;
        }

        SoundManager.ExecuteSoundEvent("OnRevive");

        if (!Account.ReviveCharacter(guid))
        {
            return;
        }

        BattleResults_ResultsCharacter component = obj.GetComponent<BattleResults_ResultsCharacter>();
        component.Set(data, false, 0, false);
        component.Run();
    }
    #endregion

    #region Coroutines
    IEnumerator ShowTally()
    {
        var playerModel = BattleSystem.CurrentBattle.BattleResults.GetAccountModel(Account.AccountID);
        var playerBattleData = BattleSystem.CurrentBattle.BattleData.GetPlayerAccount();

        // Holds the reveal until BattleManager stops reporting pending processing.
        while (BattleManager.IsWaitingOnProcessing(false))
        {
            yield return null;
        }

        // With a battle manager present, a prompt is shown and the coroutine waits for any key or
        // mouse button before building the panel.
        if (BattleManager.Instance != null)
        {
            TapToContinue.SetActive(true);

            while (!Input.anyKey)
            {
                yield return null;
            }

            TapToContinue.SetActive(false);
        }


        //Build screen here
        string role = " ";
        // Each role string is a glyph prefix plus the localized role name. Any other role leaves a
        // single space.
        switch (playerBattleData.Team.Role)
        {
            case TorlaNex.MightAndMayhem.Client.Models.BattleSystem.TeamRoles.Offense:
                role = TorlaNex.MightAndMayhem.Client.Data.LogCharacters.Role_Fighter + Localization.GetString(_.character_role_offense);
                break;

            case TorlaNex.MightAndMayhem.Client.Models.BattleSystem.TeamRoles.Defense:
                role = TorlaNex.MightAndMayhem.Client.Data.LogCharacters.Role_Tank + Localization.GetString(_.character_role_defense);
                break;

            case TorlaNex.MightAndMayhem.Client.Models.BattleSystem.TeamRoles.Healing:
                role = TorlaNex.MightAndMayhem.Client.Data.LogCharacters.Role_Healer + Localization.GetString(_.character_role_healing);
                break;
        }

        int totalDamage = 0;
        int topFighterDamage = 0;
        string topFighter = " ";
        // Strictly greater keeps the first character on ties. For damages 30, 50 and 50, the total
        // is 130 and the first 50-damage character is top fighter. If nobody deals damage, the top
        // fighter stays a single space.
        foreach (TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleCharacterModel model in playerBattleData.Team.Characters)
        {
            totalDamage += model.DamageDealtThisBattle;

            if (model.DamageDealtThisBattle > topFighterDamage)
            {
                topFighterDamage = model.DamageDealtThisBattle;
                topFighter = model.GetName();
            }
        }

        BattleType.SetText(_.Matchmaking_BattleType_Boss);
        Difficulty.SetText(TorlaNex.MightAndMayhem.Client.Data.AllianceRaidData.GetNameForDifficulty(BattleSystem.CurrentBattle.BattleResults.Difficulty));
        Rounds.SetText(BattleSystem.CurrentBattle.BattleResults.Rounds.ToString());
        BattleRole.SetText(role);
        TotalDamage.SetText(totalDamage.ToString());
        TopFighter.SetText(topFighter);

        LeanTween.moveLocal(Main_Panel, Vector3.zero, 0.25f);

        // WaitForSeconds uses scaled time; the 0.15 s pauses stagger the panel slide, the banner
        // pop and the character nodes.
        yield return new WaitForSeconds(0.15f);

        if (playerModel.Victory)
        {
            Victory.SetActive(true);
            Defeat.SetActive(false);

            // The banner shrinks from five times its size to normal in 0.25 s. Only a victory
            // plays the results sound.
            LeanTween.scale(Victory.gameObject, Vector3.one, 0.25f).setFrom(Vector3.one * 5);

			SoundManager.ExecuteSoundEvent("OnResults");
        }
        else
        {
            Victory.SetActive(false);
            Defeat.SetActive(true);

            LeanTween.scale(Defeat.gameObject, Vector3.one, 0.25f).setFrom(Vector3.one * 5);
        }

        yield return new WaitForSeconds(0.15f);

        StartCoroutine(ShowCharacters());
    }

    IEnumerator ShowCharacters()
    {
        foreach (BattleResults_ResultsCharacter tally in TallyCharacters)
        {
            tally.Run();
        }

        // Polls each frame until no node reports incomplete.
        while (TallyCharacters.Find(x => x.IsComplete == false) != null)
        {
            yield return null;
        }

        ContinueButton.SetActive(true);

        var playerModel = BattleSystem.CurrentBattle.BattleResults.GetAccountModel(Account.AccountID);
    }
    #endregion

    /// <summary>
    /// Adds a node for each team character the account owns, marked dead when its guid is in this
    /// account's losses.
    /// </summary>
    private void BuildTallyCharacters()
    {
        var battlePlayer = BattleSystem.CurrentBattle.BattleData.GetPlayerAccount();
        var tallyPlayer = BattleSystem.CurrentBattle.BattleResults.GetAccountModel(Account.AccountID);

        foreach (var model in battlePlayer.Team.Characters)
        {
            if (!Account.HasCharacter(model.BattleCharacterGuid))
            {
                continue;
            }

            AddTallyCharacterNode(Account.GetCharacterByGuid(model.BattleCharacterGuid), tallyPlayer.Losses.Contains(model.BattleCharacterGuid));
        }
    }

    protected void AddTallyCharacterNode(TorlaNex.MightAndMayhem.Client.Data.CharacterData data, bool isDead = false)
    {
        // Clones sit under the template's parent at the template's local position and scale. Each
        // carries its character guid, which ReviveTroop reads back on tap.
        GameObject instance = UnityEngine.Object.Instantiate(CharacterTemplate) as GameObject;
        instance.SetActive(true);

        Transform trans = instance.transform;
        Transform currTrans = CharacterTemplate.transform;

        trans.SetParent(currTrans.parent);
        trans.localPosition = currTrans.localPosition;
        trans.localScale = currTrans.localScale;

        instance.SetGuid(data.CharacterGuid);
        BattleResults_ResultsCharacter ResultsCharacter = instance.GetComponent<BattleResults_ResultsCharacter>();
        ResultsCharacter.Set(data, isDead, 0, false);

        TallyCharacters.Add(ResultsCharacter);
    }
    #region Button Events
    public void OnCharacterTapped(GameObject obj)
    {
        ReviveTroop(obj);
    }

    public void OnContinueTapped()
    {
        SoundManager.ExecuteSoundEvent("MenuClick");

        // Opens the alliance menu and then closes this screen.
        AllianceMenu.Show(true);
        Close();
    }
    #endregion
}
