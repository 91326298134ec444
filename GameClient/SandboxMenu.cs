/*
 * Drives a screen for setting up a sandbox battle. Init restores the last-used settings, teams and
 * battle boosts from PlayerPrefs, the Show/Select methods switch which panels are visible, and
 * ButtonPressed routes each button to them by its _TYPE string. A fighter pick goes through the
 * OnCharacterNodeSelected event, which the add-character buttons point at one team's add method
 * before the fighter grid opens. An item pick relies on SelectItem having stored the character and
 * slot first. SavePrefs writes the state back under the same sb_ keys that Init reads, and
 * StartBattle turns the team grids and settings into a SandboxBattleRequestModel and sends it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

/// <summary>
/// Only one menu is meant to be live at a time: Show removes the previous one through ActiveModal
/// before building a new one, and Init records itself there.
/// </summary>
public class SandboxMenu : iManager
{
	public GameObject CharacterNode;
	public nui_AutoSizedGridOrdered CharacterGrid;
	public GameObject BattleBoostNode;
	public nui_AutoSizedGridOrdered BattleBoostGrid;
	public GameObject ItemNode;
	public nui_AutoSizedGridOrdered ItemGrid;
	
	public GameObject MainPanel;
	public GameObject MainPanel_Overlay;
	public GameObject SettingsPanel;
	public GameObject SettingsPanel_Overlay;
	
	public GameObject TeamsPanel;
	
	public GameObject SelectFighterPanel;
	public GameObject SelectFighterPanel_Selector;
	
	public GameObject SelectBattleBoostPanel;
	public GameObject SelectBattleBoostPanel_Selector;
	
	public GameObject SelectItemPanel;
	public GameObject SelectItemPanel_Selector;
	
	public GameObject AddPlayerCharacterButton;
	public GameObject AddEnemyCharacterButton;
	public GameObject SandboxPlayerCharacterTemplate;
	public GameObject SandboxEnemyCharacterTemplate;
	public SandboxBattleSettings BattleSettings;
	
	public nui_AutoSizedGridOrdered PlayerTeamGrid;
	public nui_AutoSizedGridOrdered EnemyTeamGrid;

	/// <summary>
	/// Holds the mission id only when GameType is MissionBattle.
	/// </summary>
	public UILabel MissionId; // The Id of the mission to load if GameType == MissionBattle.
	public UIPopupList GameType;
	
	public UILabel StartingAP; // Starting AP each battle.
	public UILabel APPerRound; // AP earned each round.
	
	public UILabel APLimit; // The Maximum allowed AP.
	public UILabel RoundLimit; // The Maximum number of rounds to play if GameType != MissionBattle. Use "0" for No Limit.
	public GameObject MissionIdContainer;
	
	public UIPopupList Difficulty; // The Difficulty to use if GameType == MissionBattle.
	public GameObject DifficultyContainer;	
	
	public UISprite SelectedPlayerBoostIcon;
	public UISprite SelectedOpponentBoostIcon;
	
	public UIPopupList RegionList;
	public UIPopupList EnvironmentList;
	
	public UILabel PlayerName;
	public UILabel OpponentName;
	
	public GameObject StartBattleButton;

	/// <summary>
	/// Set by Init to the instance just built, so the static Hide can find which UI to remove.
	/// </summary>
	public static SandboxMenu ActiveModal = null;
	/// <summary>
	/// Chooses whether the next "battleBoostNode" press sets the player's boost or the opponent's;
	/// the two boost buttons set it before opening the boost grid.
	/// </summary>
	private bool selectingBoostForPlayer = true;
	/// <summary>
	/// Stays -1 until a boost is picked or restored from PlayerPrefs. UpdateSettings treats any id
	/// missing from GameMetadata.BattleBoosts, -1 included, by passing -1 to SetAbilityIcon, and
	/// StartBattle sends the value as it is.
	/// </summary>
	private int selectedPlayerBoost = -1;
	private int selectedOpponentBoost = -1;

	/// <summary>
	/// Holds at most one pending add method, either the player or the enemy one, between an add
	/// button press and the fighter pick.
	/// </summary>
	public event Action<int> OnCharacterNodeSelected;
	/// <summary>
	/// currentCharacter and currentSlot are set by SelectItem and read by the "itemNode" case,
	/// which writes the picked item id into that slot.
	/// </summary>
	private SandboxCharacter currentCharacter;
	private int currentSlot = -1;
	
	/// <summary>
	/// Maps a display name such as "Crossroads - 2" to a "prefab&amp;bundle" string. StartBattle
	/// splits that string at "&amp;": "e4_2&amp;39" gives PrefabName "e4_2" and AssetBundleID 39.
	/// </summary>
	private Dictionary<string, string> environmentCache;
	
	public static void Show()
	{
		// Hiding first means a repeated Show replaces the open menu instead of stacking a second
		// one.
		SandboxMenu.Hide();
		SandboxMenu.DisplayUI("SandboxMenu", -1.6f, false);
	}
	
	public static void Hide()
	{
		// ActiveModal is not cleared here, so after a close it still points at the removed
		// instance until the next Init replaces it.
		if(ActiveModal != null)
			SandboxMenu.RemoveUI (ActiveModal._mID);
	}
	
	public override void Init()
	{
		base.Init();
		
		ActiveModal = this;
	
		// The popup lists the BattleTypes names, so a selection compares against plain strings
		// such as "MissionBattle" elsewhere. With no saved choice the second name is used.
		GameType.items = Enum.GetNames(typeof(BattleTypes)).ToList();
		GameType.selection = PlayerPrefs.HasKey("sb_gtype") ? PlayerPrefs.GetString("sb_gtype") : GameType.items[1];
		
		// Each label falls back to a default when no value is saved: 1 AP per round, 0 starting
		// AP, round limit "0" and AP limit "0".
		APPerRound.text = PlayerPrefs.HasKey("sb_appr") ? PlayerPrefs.GetString("sb_appr") : "1";
		StartingAP.text = PlayerPrefs.HasKey("sb_sap") ? PlayerPrefs.GetString("sb_sap") : "0";
		RoundLimit.text = PlayerPrefs.HasKey("sb_rl") ? PlayerPrefs.GetString("sb_rl") : "0";
		APLimit.text = PlayerPrefs.HasKey("sb_apl") ? PlayerPrefs.GetString("sb_apl") : "0";
		
		// Pushes the restored label text into BattleSettings, so StartBattle reads the same values
		// the labels show, even if the user never edits them.
		BattleSettings.OnSubmitAPPerRound(APPerRound.text);
		BattleSettings.OnSubmitStartingAP(StartingAP.text);
		BattleSettings.OnSubmitRoundLimit(RoundLimit.text);
		BattleSettings.OnSubmitAPLimit(APLimit.text);
		
		environmentCache = new Dictionary<string, string>();
		
		// The region and environment popups depend on these entries, so the cache must be filled
		// before the region list is built below.
		environmentCache.Add("Watchtower - 1", "e1_1&7");
		environmentCache.Add("Watchtower - 2", "e1_2&7");
		environmentCache.Add("Watchtower - 3", "e1_3&7");
		environmentCache.Add("Watchtower - 4", "e1_4&7");
		environmentCache.Add("Watchtower - 5", "e1_5&7");
		
		environmentCache.Add("Goblin Gulch - 1", "e2_1&27");
		environmentCache.Add("Goblin Gulch - 2", "e2_2&27");
		environmentCache.Add("Goblin Gulch - 3", "e2_3&27");
		environmentCache.Add("Goblin Gulch - 4", "e2_4&27");
		environmentCache.Add("Goblin Gulch - 5", "e2_5&27");
		
		environmentCache.Add("Crumbling Gate - 1", "e3_1&28");
		environmentCache.Add("Crumbling Gate - 2", "e3_2&28");
		environmentCache.Add("Crumbling Gate - 3", "e3_3&28");
		environmentCache.Add("Crumbling Gate - 4", "e3_4&28");
		environmentCache.Add("Crumbling Gate - 5", "e3_5&28");
		
		environmentCache.Add("Crossroads - 1", "e4_1&39");
		environmentCache.Add("Crossroads - 2", "e4_2&39");
		environmentCache.Add("Crossroads - 3", "e4_3&39");
		environmentCache.Add("Crossroads - 4", "e4_4&39");
		environmentCache.Add("Crossroads - 5", "e4_5&39");
		environmentCache.Add("Crossroads - 6", "e4_6&39");

		environmentCache.Add("Banditwood - 1", "e5_1&37");
		environmentCache.Add("Banditwood - 2", "e5_2&37");
		environmentCache.Add("Banditwood - 3", "e5_3&37");
		environmentCache.Add("Banditwood - 4", "e5_4&37");
		environmentCache.Add("Banditwood - 5", "e5_5&37");
		
		environmentCache.Add("Castle Ruin - 1", "e6_1&40");
		environmentCache.Add("Castle Ruin - 2", "e6_2&40");
		environmentCache.Add("Castle Ruin - 3", "e6_3&40");
		environmentCache.Add("Castle Ruin - 4", "e6_4&40");
		environmentCache.Add("Castle Ruin - 5", "e6_5&40");

		environmentCache.Add("Arena - 1 Lord Bot", "e7_1&29");
		environmentCache.Add("Arena - 2 Big Chief", "e8_1&30");
		environmentCache.Add("Arena - 3 Urmuk", "e9_1&31");
		environmentCache.Add("Arena - 4 Faceless Knight", "e10_1&36");
		environmentCache.Add("Arena - 5 Banditron", "e11_1&38");
		environmentCache.Add("Arena - 6 King Dragon", "e12_1&32");
		environmentCache.Add("Arena - 7 Night Town", "e13_1&1051");
		
		environmentCache.Add("Event - 1 Wolf", "e14_1&1059");
		environmentCache.Add("Event - 2 Orc", "e15_1&1050");
		environmentCache.Add("Event - 3 Wasteland", "e16_1&1058");
		environmentCache.Add("Event - 4 Dragons", "e17_1&1057");
		
		environmentCache.Add("Event - 5 Beastmaster", "e18_1&1068");
		environmentCache.Add("Event - 6 Robots", "e19_1&1069");
		environmentCache.Add("Event - 7 Halloween", "e20_1&1072");

		environmentCache.Add("Draft - Colisseum 1", "e21_1&1073");
		environmentCache.Add("Draft - Colisseum 2", "e21_2&1073");
		environmentCache.Add("Draft - Colisseum 3", "e21_3&1073");
		
		environmentCache.Add("Raid - Sinking Temple 1", "e22_1&1076");
		environmentCache.Add("Raid - Sinking Temple 2", "e22_2&1076");
		
		RegionList.items.Clear();
		foreach(string key in environmentCache.Keys)
		{
			// The region is the text before the first hyphen, trailing space included: "Goblin
			// Gulch - 3" gives "Goblin Gulch ". OnRegionSelected splits the same way, so the two
			// compare equal. Each region is added once, in the order its keys are enumerated.
			string region = key.Split("-"[0])[0];
			if(!RegionList.items.Contains(region))
				RegionList.items.Add(region);
		}
		
		RegionList.selection = PlayerPrefs.HasKey("sb_reg") ? PlayerPrefs.GetString("sb_reg") : RegionList.items[0];
		// Called directly so the environment list is filled for the restored region before
		// anything reads EnvironmentList.selection.
		OnRegionSelected(RegionList.selection);
		
		CharacterNode.SetActive(false);
		SandboxPlayerCharacterTemplate.SetActive(false);
		SandboxEnemyCharacterTemplate.SetActive(false);
		
		// Names are stored at once when missing, so the GetString calls below always find a key.
		if(!PlayerPrefs.HasKey("sb_pName"))
			PlayerPrefs.SetString("sb_pName", Account.DisplayName);
		
		if(!PlayerPrefs.HasKey("sb_eName"))
			PlayerPrefs.SetString("sb_eName", "Player 2");
		
		PlayerName.text = PlayerPrefs.GetString("sb_pName");
		OpponentName.text = PlayerPrefs.GetString("sb_eName");
		
		int pCharacters = 0;
		// The counter rises before it is used, so slots sb_pteam1 to sb_pteam3 are read. A missing
		// slot is skipped rather than ending the loop, so a gap at slot 1 still lets slots 2 and 3
		// load.
		while(pCharacters < 3)
		{
			pCharacters++;
			
			if(!PlayerPrefs.HasKey("sb_pteam" + pCharacters.ToString()))
				continue;
			
			// A saved character is six "&"-separated integers: id, rank, level and three item ids.
			// "5&2&10&1&1&3" adds character 5 at rank 2, level 10 with items 1, 1 and 3. An entry
			// with any other field count is ignored, and a field that is not an integer makes
			// Convert.ToInt32 throw.
			string[] data = PlayerPrefs.GetString("sb_pteam" + pCharacters.ToString()).Split("&"[0]);
			if(data.Length != 6)
				continue;
			
			AddCharacterToPlayerTeam(Convert.ToInt32(data[0]), Convert.ToInt32(data[1]), Convert.ToInt32(data[2]), new List<int>() { Convert.ToInt32(data[3]), Convert.ToInt32(data[4]), Convert.ToInt32(data[5]) } );
		}
		
		pCharacters = 0;
		while(pCharacters < 3)
		{
			pCharacters++;
			
			if(!PlayerPrefs.HasKey("sb_eteam" + pCharacters.ToString()))
				continue;
			
			string[] data = PlayerPrefs.GetString("sb_eteam" + pCharacters.ToString()).Split("&"[0]);
			if(data.Length != 6)
				continue;
			
			AddCharacterToEnemyTeam(Convert.ToInt32(data[0]), Convert.ToInt32(data[1]), Convert.ToInt32(data[2]), new List<int>() { Convert.ToInt32(data[3]), Convert.ToInt32(data[4]), Convert.ToInt32(data[5]) });
		}
		
		// Boosts are restored after the teams but before a panel is shown, so ShowSettings →
		// UpdateSettings draws the restored icons.
		selectedPlayerBoost = PlayerPrefs.HasKey("sb_pboost") ? PlayerPrefs.GetInt("sb_pboost") : -1;
		selectedOpponentBoost = PlayerPrefs.HasKey("sb_eboost") ? PlayerPrefs.GetInt("sb_eboost") : -1;
		
		// Reopens the panel that was visible at the last save; SavePrefs stores 1 when the
		// settings panel was active.
		if(PlayerPrefs.HasKey("sb_menu") && PlayerPrefs.GetInt("sb_menu") == 1)
		{
			ShowSettings();
		}
		else
		{
			ShowTeams();
		}
		
		// Runs once more after loading, so the add button is placed last, or hidden when three
		// characters came back.
		UpdatePlayerTeamGrid();
		UpdateEnemyTeamGrid();
	}
	
	/// <summary>
	/// Lists every cache key whose text before the first hyphen equals region. The saved
	/// environment is kept only if it belongs to this region; otherwise the first entry is chosen.
	/// </summary>
	public void OnRegionSelected(string region)
	{
		EnvironmentList.items.Clear();
		foreach(string key in environmentCache.Keys.ToList())
		{
			if(key.Split("-"[0])[0] == region)
				EnvironmentList.items.Add(key);
		}
		EnvironmentList.selection = PlayerPrefs.HasKey("sb_env") && EnvironmentList.items.Contains(PlayerPrefs.GetString("sb_env")) ? PlayerPrefs.GetString("sb_env") : EnvironmentList.items[0];
	}
	
	/// <summary>
	/// Teams are saved from the live grids, not from any stored list. GetComponentsInChildren
	/// without includeInactive skips inactive objects, and the activeInHierarchy test skips any
	/// that remain inactive.
	/// </summary>
	public void SavePrefs()
	{
		PlayerPrefs.SetString("sb_reg", RegionList.selection);
		PlayerPrefs.SetString("sb_env", EnvironmentList.selection);
		
		PlayerPrefs.SetString("sb_gtype", GameType.selection);
		
		PlayerPrefs.SetString("sb_pName", PlayerName.text);
		PlayerPrefs.SetString("sb_eName", OpponentName.text);
		
		int pCharacters = 0;
		foreach(SandboxCharacter node in PlayerTeamGrid.GetComponentsInChildren<SandboxCharacter>())
		{
			if(!node.gameObject.activeInHierarchy)
				continue;
			
			// Active nodes are numbered from 1 in grid child order, in the same six-field format
			// Init parses.
			pCharacters++;
			PlayerPrefs.SetString("sb_pteam" + pCharacters.ToString(), node.characterId.ToString() + "&" + node.Rank.text + "&" + node.Level.text + "&" + node.items[0].ToString() + "&" + node.items[1].ToString() + "&" + node.items[2].ToString());
		}
		
		// Deletes slots past the last saved node. With two characters, sb_pteam1 and sb_pteam2 are
		// written and sb_pteam3 is deleted, so a removed character does not come back on the next
		// Init.
		while(pCharacters < 3)
		{
			pCharacters++;
			if(PlayerPrefs.HasKey("sb_pteam" + pCharacters.ToString()))
				PlayerPrefs.DeleteKey("sb_pteam" + pCharacters.ToString());
		}
		
		pCharacters = 0;
		foreach(SandboxCharacter node in EnemyTeamGrid.GetComponentsInChildren<SandboxCharacter>())
		{
			if(!node.gameObject.activeInHierarchy)
				continue;
			
			pCharacters++;
			PlayerPrefs.SetString("sb_eteam" + pCharacters.ToString(), node.characterId.ToString() + "&" + node.Rank.text + "&" + node.Level.text + "&" + node.items[0].ToString() + "&" + node.items[1].ToString() + "&" + node.items[2].ToString());
		}
		
		while(pCharacters < 3)
		{
			pCharacters++;
			if(PlayerPrefs.HasKey("sb_eteam" + pCharacters.ToString()))
				PlayerPrefs.DeleteKey("sb_eteam" + pCharacters.ToString());
		}
		
		PlayerPrefs.SetInt("sb_pboost", selectedPlayerBoost);
		PlayerPrefs.SetInt("sb_eboost", selectedOpponentBoost);
		
		// Records which panel is open so Init can reopen it.
		PlayerPrefs.SetInt("sb_menu", SettingsPanel.activeInHierarchy ? 1 : 0);
		PlayerPrefs.SetString("sb_sap", StartingAP.text);
		PlayerPrefs.SetString("sb_appr", APPerRound.text);
		
		PlayerPrefs.SetString("sb_rl", RoundLimit.text);
		PlayerPrefs.SetString("sb_apl", APLimit.text);
		
		// Flushes to disk at once instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Returns to the team view. The start button is shown only when both grids hold at least one
	/// active SandboxCharacter; GetComponentsInChildren returns an empty array, not null, when none
	/// are found.
	/// </summary>
	private void ShowTeams()
	{
		MainPanel.SetActive(true);
		SettingsPanel.SetActive(false);
		
		MainPanel_Overlay.SetActive(true);
		SettingsPanel_Overlay.SetActive(false);
		
		TeamsPanel.SetActive(true);
		
		SelectFighterPanel.SetActive(false);
		SelectFighterPanel_Selector.SetActive(false);
		
		SelectBattleBoostPanel.SetActive(false);
		SelectBattleBoostPanel_Selector.SetActive(false);
		
		SelectItemPanel.SetActive(false);
		SelectItemPanel_Selector.SetActive(false);
		
		SandboxCharacter[] playerNodes = PlayerTeamGrid.GetComponentsInChildren<SandboxCharacter>();
		SandboxCharacter[] enemyNodes = EnemyTeamGrid.GetComponentsInChildren<SandboxCharacter>();
		
		StartBattleButton.SetActive(playerNodes != null && playerNodes.Length > 0 && enemyNodes != null && enemyNodes.Length > 0);
	}
	
	/// <summary>
	/// Shows the settings view and refreshes the boost icons and mission fields through
	/// UpdateSettings. The start button is hidden here.
	/// </summary>
	private void ShowSettings()
	{
		MainPanel.SetActive(true);
		SettingsPanel.SetActive(true);
		
		MainPanel_Overlay.SetActive(true);
		SettingsPanel_Overlay.SetActive(true);
		
		TeamsPanel.SetActive(false);
		
		SelectFighterPanel.SetActive(false);
		SelectFighterPanel_Selector.SetActive(false);
		
		SelectBattleBoostPanel.SetActive(false);
		SelectBattleBoostPanel_Selector.SetActive(false);
		
		StartBattleButton.SetActive(false);
		
		UpdateSettings();
	}
	
	private void UpdateSettings()
	{
		// Update the Sprites to reflect the currently selected BattleBoosts.
		if(GameMetadata.BattleBoosts.ContainsKey(selectedPlayerBoost))
		{
			DisplayUtils.SetAbilityIcon(GameMetadata.BattleBoosts[selectedPlayerBoost].AbilityID, SelectedPlayerBoostIcon);
		}
		else
		{
			DisplayUtils.SetAbilityIcon(-1, SelectedPlayerBoostIcon);
		}
		
		if(GameMetadata.BattleBoosts.ContainsKey(selectedOpponentBoost))
		{
			DisplayUtils.SetAbilityIcon(GameMetadata.BattleBoosts[selectedOpponentBoost].AbilityID, SelectedOpponentBoostIcon);
		}
		else
		{
			DisplayUtils.SetAbilityIcon(-1, SelectedOpponentBoostIcon);
		}
		
		// Update the visibility of options based on game type.
		MissionIdContainer.SetActive(GameType.selection == "MissionBattle");
		// Mission id and difficulty only apply to MissionBattle, so their containers are visible
		// only for that selection.
		DifficultyContainer.SetActive(GameType.selection == "MissionBattle");
	}
	
	/// <summary>
	/// A fighter picked from the grid starts at rank 1, level 1 with item id 1 in all three slots.
	/// </summary>
	public void AddCharacterToPlayerTeam(int id)
	{
		AddCharacterToPlayerTeam(id, 1, 1, new List<int>() { 1, 1, 1 });
	}
	
	public void AddCharacterToPlayerTeam(int id, int rank, int level, List<int> items)
	{
		// Also runs when Init calls this method directly while the method is not subscribed;
		// removing a handler that is not subscribed does nothing. When the call comes through the
		// event, removing it mid-call does not affect the invocation already running.
		OnCharacterNodeSelected -= AddCharacterToPlayerTeam;
		
		// The clone is parented beside the template and copies its local position and scale. It is
		// activated because Init deactivates the template.
		GameObject newNode = Instantiate(SandboxPlayerCharacterTemplate) as GameObject;
		newNode.SetActive(true);
		nui_AutoSizedGridOrdered grid = PlayerTeamGrid;
		Transform trans = newNode.transform;
		trans.parent = SandboxPlayerCharacterTemplate.transform.parent;
		trans.localPosition = SandboxPlayerCharacterTemplate.transform.localPosition;
		trans.localScale = SandboxPlayerCharacterTemplate.transform.localScale;
		
		SandboxCharacter node = newNode.GetComponent<SandboxCharacter>();
		if(node != null)
		{
			// Id, rank, level and items go through the node's own submit methods, the same path
			// its input fields use.
			node.Set(id);
			node.OnSubmitRank(rank.ToString());
			node.OnSubmitLevel(level.ToString());
			node.OnSubmitItem(items);
		}
		
		// grid.objects is an array, so the new transform is appended by copying to a list and
		// back. UpdatePlayerTeamGrid then reorders it so the add button stays last.
		List<Transform> temp = grid.objects.ToList();
		temp.Add(trans);
		grid.objects = temp.ToArray();
		UpdatePlayerTeamGrid();
	}
	
	/// <summary>
	/// Rebuilds the grid's object list: it drops null entries and the add button, then puts the
	/// button back at the end only while fewer than three characters remain. Two characters give
	/// [c1, c2, button]; three give [c1, c2, c3] with the button hidden. Unity objects that have
	/// been destroyed compare equal to null, so they are dropped too.
	/// </summary>
	public void UpdatePlayerTeamGrid()
	{
		List<Transform> objs = PlayerTeamGrid.objects.ToList();
		List<Transform> newObjs = new List<Transform>();
		foreach(Transform t in objs)
		{
			if(t != null && t != AddPlayerCharacterButton.transform)
				newObjs.Add(t);
		}
		
		if(newObjs.Count >= 3)
		{
			AddPlayerCharacterButton.SetActive(false);
		}
		else
		{
			AddPlayerCharacterButton.SetActive(true);
			newObjs.Add(AddPlayerCharacterButton.transform);
		}
		
		PlayerTeamGrid.objects = newObjs.ToArray();
		PlayerTeamGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Enemy counterpart of AddCharacterToPlayerTeam(int), with the same defaults.
	/// </summary>
	public void AddCharacterToEnemyTeam(int id)
	{
		AddCharacterToEnemyTeam(id, 1, 1, new List<int>() { 1, 1, 1 });
	}
	
	/// <summary>
	/// Mirrors the player version with the enemy template and grid, and removes itself from
	/// OnCharacterNodeSelected for the same reason.
	/// </summary>
	public void AddCharacterToEnemyTeam(int id, int rank, int level, List<int> items)
	{
		OnCharacterNodeSelected -= AddCharacterToEnemyTeam;
		
		GameObject newNode = Instantiate(SandboxEnemyCharacterTemplate) as GameObject;
		newNode.SetActive(true);
		nui_AutoSizedGridOrdered grid = EnemyTeamGrid;
		Transform trans = newNode.transform;
		trans.parent = SandboxEnemyCharacterTemplate.transform.parent;
		trans.localPosition = SandboxEnemyCharacterTemplate.transform.localPosition;
		trans.localScale = SandboxEnemyCharacterTemplate.transform.localScale;
		
		SandboxCharacter node = newNode.GetComponent<SandboxCharacter>();
		if(node != null)
		{
			node.Set(id);
			node.OnSubmitRank(rank.ToString());
			node.OnSubmitLevel(level.ToString());
			node.OnSubmitItem(items);
		}
		
		List<Transform> temp = grid.objects.ToList();
		temp.Add(trans);
		grid.objects = temp.ToArray();
		UpdateEnemyTeamGrid();
	}
	
	/// <summary>
	/// Same rebuild as UpdatePlayerTeamGrid, using the enemy grid and its add button, with the same
	/// three-character cap.
	/// </summary>
	public void UpdateEnemyTeamGrid()
	{
		List<Transform> objs = EnemyTeamGrid.objects.ToList();
		List<Transform> newObjs = new List<Transform>();
		foreach(Transform t in objs)
		{
			if(t != null && t != AddEnemyCharacterButton.transform)
				newObjs.Add(t);
		}
		
		if(newObjs.Count >= 3)
		{
			AddEnemyCharacterButton.SetActive(false);
		}
		else
		{
			AddEnemyCharacterButton.SetActive(true);
			newObjs.Add(AddEnemyCharacterButton.transform);
		}
		
		EnemyTeamGrid.objects = newObjs.ToArray();
		EnemyTeamGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Opens the fighter picker. It rebuilds the grid from scratch each time: earlier nodes are
	/// destroyed, then one node is created for each non-null entry in GameMetadata.Characters.
	/// </summary>
	public void SelectCharacter()
	{
		MainPanel.SetActive(false);
		SettingsPanel.SetActive(false);
		
		MainPanel_Overlay.SetActive(false);
		SettingsPanel_Overlay.SetActive(false);
		
		TeamsPanel.SetActive(false);
		
		SelectFighterPanel.SetActive(true);
		SelectFighterPanel_Selector.SetActive(true);
		
		SelectBattleBoostPanel.SetActive(false);
		SelectBattleBoostPanel_Selector.SetActive(false);
		
		foreach(Transform existingObject in CharacterGrid.objects)
		{
			if(existingObject != null)
				Destroy(existingObject.gameObject);
		}
		
		List<Transform> transforms = new List<Transform>();
		foreach(TorlaNex.MightAndMayhem.Client.Data.Character character in GameMetadata.Characters.Values)
		{
			if(character == null)
				continue;
			
			GameObject newNode = Instantiate(CharacterNode) as GameObject;
			newNode.SetActive(true);
			newNode.transform.parent = CharacterNode.transform.parent;
			newNode.transform.localPosition = CharacterNode.transform.localPosition;
			newNode.transform.localScale = CharacterNode.transform.localScale;
			transforms.Add(newNode.transform);
			
			UISprite icon = newNode.GetComponentInChildren<UISprite>();
			if(icon != null)
			{
				DisplayUtils.SetCharacterIcon(character.CharacterID, 1, icon);
			}
			
			iButton button = newNode.GetComponent<iButton>();
			if(button != null)
			{
				// Each node's button reports back to this menu as "characterNode" with the
				// character id, which ButtonPressed passes to CharacterNodeSelected.
				button._Owner = this;
				button._TYPE = "characterNode";
                button._ID = character.CharacterID;
			}
		}
		
		CharacterGrid.objects = transforms.ToArray();
		CharacterGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Opens the boost picker, rebuilt the same way from GameMetadata.BattleBoosts. Each node
	/// carries the boost id, not its ability id; the ability id is used only for the icon.
	/// </summary>
	public void SelectBattleBoost()
	{
		MainPanel.SetActive(false);
		SettingsPanel.SetActive(false);
		
		MainPanel_Overlay.SetActive(false);
		SettingsPanel_Overlay.SetActive(false);
		
		TeamsPanel.SetActive(false);
		
		SelectFighterPanel.SetActive(false);
		SelectFighterPanel_Selector.SetActive(false);
		
		SelectItemPanel.SetActive(false);
		SelectItemPanel_Selector.SetActive(false);
		
		SelectBattleBoostPanel.SetActive(true);
		SelectBattleBoostPanel_Selector.SetActive(true);
		
		foreach(Transform existingObject in BattleBoostGrid.objects)
		{
			if(existingObject != null)
				Destroy(existingObject.gameObject);
		}
		
		List<Transform> transforms = new List<Transform>();
		foreach(BattleBoost boost in GameMetadata.BattleBoosts.Values)
		{
			if(boost == null)
				continue;
			
			GameObject newNode = Instantiate(BattleBoostNode) as GameObject;
			newNode.SetActive(true);
			newNode.transform.parent = BattleBoostNode.transform.parent;
			newNode.transform.localPosition = BattleBoostNode.transform.localPosition;
			newNode.transform.localScale = BattleBoostNode.transform.localScale;
			transforms.Add(newNode.transform);
			
			UISprite icon = newNode.GetComponentInChildren<UISprite>();
			if(icon != null)
			{
				DisplayUtils.SetAbilityIcon(boost.GetAbility(), icon);
			}
			
			iButton button = newNode.GetComponent<iButton>();
			if(button != null)
			{
				button._Owner = this;
				button._TYPE = "battleBoostNode";
                button._ID = boost.ID;
			}
		}
		
		BattleBoostGrid.objects = transforms.ToArray();
		BattleBoostGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Stores which character and slot the next "itemNode" press fills, then lists every non-null
	/// item with an "id. name" label. Item 12 named Sword shows "12. Sword".
	/// </summary>
	public void SelectItem(int slot, SandboxCharacter c)
	{
		currentSlot = slot;
		currentCharacter = c;
		
		MainPanel.SetActive(false);
		SettingsPanel.SetActive(false);
		
		MainPanel_Overlay.SetActive(false);
		SettingsPanel_Overlay.SetActive(false);
		
		TeamsPanel.SetActive(false);
		
		SelectFighterPanel.SetActive(false);
		SelectFighterPanel_Selector.SetActive(false);
		
		SelectBattleBoostPanel.SetActive(false);
		SelectBattleBoostPanel_Selector.SetActive(false);
		
		SelectItemPanel.SetActive(true);
		SelectItemPanel_Selector.SetActive(true);
		
		foreach(Transform existingObject in ItemGrid.objects)
		{
			if(existingObject != null)
				Destroy(existingObject.gameObject);
		}
		
		List<Transform> transforms = new List<Transform>();
		foreach(TorlaNex.MightAndMayhem.Client.Data.Item item in GameMetadata.Items.Values)
		{
			if(item == null)
				continue;
			
			GameObject newNode = Instantiate(ItemNode) as GameObject;
			newNode.SetActive(true);
			newNode.transform.parent = ItemNode.transform.parent;
			newNode.transform.localPosition = ItemNode.transform.localPosition;
			newNode.transform.localScale = ItemNode.transform.localScale;
			transforms.Add(newNode.transform);
			
			UISprite icon = newNode.GetComponentInChildren<UISprite>();
			if(icon != null)
			{
				DisplayUtils.SetItemIcon(item.ID, icon);
			}
			
			iButton button = newNode.GetComponent<iButton>();
			if(button != null)
			{
				button._Owner = this;
				button._TYPE = "itemNode";
				button._ID = item.ID;
			}
			
			UILabel label = newNode.GetComponentInChildren<UILabel>();
			if(label != null)
			{
				label.text = item.ID.ToString() + ". " + item.Name;
			}
		}
		
		ItemGrid.objects = transforms.ToArray();
		ItemGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Passes the picked id to whichever add method an add button subscribed. If none is
	/// subscribed, the pick is dropped and the view simply returns to the teams panel.
	/// </summary>
	private void CharacterNodeSelected(int id)
	{
		if(OnCharacterNodeSelected != null)
		{
			OnCharacterNodeSelected(id);
		}
		
		ShowTeams();
	}
	
	/// <summary>
	/// Builds and sends the battle request. It returns early with an alert for MissionBattle, and
	/// for a team with no active character.
	/// </summary>
	private void StartBattle()
	{
		// Don't allow MissionBattles yet.
		if(GameType.selection == "MissionBattle")
		{
	        iAlert.ShowAlert("Under Construction", "This feature is still under construction and will become available at a future date.", "Okay");
			return;
		}
		
		SandboxCharacter[] playerNodes = PlayerTeamGrid.GetComponentsInChildren<SandboxCharacter>();
		SandboxCharacter[] enemyNodes = EnemyTeamGrid.GetComponentsInChildren<SandboxCharacter>();
		
		if(playerNodes == null || playerNodes.Length <= 0 || enemyNodes == null || enemyNodes.Length <= 0)
		{
	        iAlert.ShowAlert("Not enough characters.", "You must select at least one character for each team.", "Okay");
			return;
		}
		
		SandboxBattleRequestModel model = new SandboxBattleRequestModel();
		
		// Without BattleSettings the request uses 1 AP per round, 0 starting AP and an AP limit of
		// 10.
		if(BattleSettings != null)
		{
			model.APPerRound = BattleSettings.APPerRound;
			model.StartingAP = BattleSettings.StartingAP;
		
			if(BattleSettings.APLimit != 0)
				model.APLimit = BattleSettings.APLimit; // Don't do this if it would directly set value to 0.
		}
		else
		{
			model.APPerRound = 1;
			model.StartingAP = 0;
			model.APLimit = 10;
		}
		
		// Difficulty and mission id are fixed here because the Difficulty and MissionId fields are
		// not read.
		model.Difficulty = 1;
		model.MissionID = -1;
		
		// The selection comes from EnvironmentList, whose items are cache keys, so the lookup uses
		// a name that OnRegionSelected took from the cache.
		string[] environmentData = environmentCache[EnvironmentList.selection].Split("&"[0]);
		model.PrefabName = environmentData[0];
		model.AssetBundleID = Convert.ToInt32(environmentData[1]);
		
		BattleTeamModel player1 = new BattleTeamModel();
		player1.Characters = new List<BattleCharacterModel>();
		player1.Owner = Account.AccountID;
		
		foreach(SandboxCharacter node in PlayerTeamGrid.GetComponentsInChildren<SandboxCharacter>())
		{
			if(!node.gameObject.activeInHierarchy)
				continue;
			
			// Each active node becomes a battle character built from its metadata entry, its
			// selected level and rank, and its three item ids.
			player1.Characters.Add(BattleSystem.BuildBattleCharacter(GameMetadata.Characters[node.characterId], node.selectedLevel, node.selectedRank, 1, node.items) );
		}
						
		BattleAccountModel account1 = new BattleAccountModel();
		account1.BattleBoostID = selectedPlayerBoost;
		account1.BattleFlagID = Account.ActiveBattleFlag.BattleFlagID;
		account1.ID = Account.AccountID;
		account1.IsBot = false;
		account1.Name = PlayerName.text;
		account1.Team = player1;
		account1.Trophies = Account.Trophies;
		
		// The second team is sent as a bot account with owner and id -1 and fixed flag and trophy
		// values. Only its boost, name and characters come from this menu.
		BattleTeamModel player2 = new BattleTeamModel();
		player2.Characters = new List<BattleCharacterModel>();
		player2.Owner = -1;
		
		foreach(SandboxCharacter node in EnemyTeamGrid.GetComponentsInChildren<SandboxCharacter>())
		{
			if(!node.gameObject.activeInHierarchy)
				continue;
			
			player2.Characters.Add(BattleSystem.BuildBattleCharacter(GameMetadata.Characters[node.characterId], node.selectedLevel, node.selectedRank, 1, node.items) );
		}
		
		BattleAccountModel account2 = new BattleAccountModel();
		account2.BattleBoostID = selectedOpponentBoost;
		account2.BattleFlagID = 1;
		account2.ID = -1;
		account2.IsBot = true;
		account2.Name = OpponentName.text;
		account2.Team = player2;
		account2.Trophies = 2100;
		
		model.Player1 = account1;
		model.Player2 = account2;
		
		// The menu is hidden before the request goes out, so the loading indicator is left on
		// screen while the battle loads.
		iWait.Show("Loading...", true);
		SandboxMenu.Hide();
		GameOperations.RequestSandboxBattle(model);
	}
	
	/// <summary>
	/// Rebuilds both team grids two frames later. Destroy takes effect at the end of the frame, so
	/// a node destroyed during this frame still shows as non-null in an immediate rebuild; after
	/// the wait it is dropped.
	/// </summary>
	public void UpdateAfterInterval()
	{
		StartCoroutine(UpdateAfterInterval_Interval());
	}
	
	private System.Collections.IEnumerator UpdateAfterInterval_Interval()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		UpdatePlayerTeamGrid();
		UpdateEnemyTeamGrid();
	}
	
	/// <summary>
	/// A change of game type only changes which settings fields are shown, so the icons and
	/// containers are refreshed.
	/// </summary>
	public void OnGameTypeSelected(string val)
	{
		UpdateSettings();
	}
	
	/// <summary>
	/// Dispatches on the _TYPE string that each button carries; strings with no case do nothing.
	/// </summary>
	public override void ButtonPressed (iButton button)
	{
		switch(button._TYPE)
		{
	       	case "characterNode" :
				CharacterNodeSelected(button._ID);
            break;
			case "addPlayerCharacter" :
				// Subscribing here and unsubscribing in the add method keeps one pending target
				// team; any earlier pending target is cleared first, so a pick goes to one team once.
				OnCharacterNodeSelected -= AddCharacterToPlayerTeam;
				OnCharacterNodeSelected -= AddCharacterToEnemyTeam;
				OnCharacterNodeSelected += AddCharacterToPlayerTeam;
				SelectCharacter();
			break;
			case "addEnemyCharacter" :
				OnCharacterNodeSelected -= AddCharacterToPlayerTeam;
				OnCharacterNodeSelected -= AddCharacterToEnemyTeam;
				OnCharacterNodeSelected += AddCharacterToEnemyTeam;
				SelectCharacter();
			break;
			case "playerBattleBoost" :
				selectingBoostForPlayer = true;
				SelectBattleBoost();
			break;
			case "opponentBattleBoost" :
				selectingBoostForPlayer = false;
				SelectBattleBoost();
			break;
			case "battleBoostNode" :
				// The choice goes to the side set by the "playerBattleBoost" or
				// "opponentBattleBoost" press that opened the grid. ShowSettings then redraws both
				// boost icons.
				if(selectingBoostForPlayer) {
					selectedPlayerBoost = button._ID; }
				else {
					selectedOpponentBoost = button._ID; }
				
				ShowSettings();
			break;
			case "teamsPanel" :
				ShowTeams();
			break;
			case "settingsPanel" :
				ShowSettings();
			break;
			case "startBattle" :
				// Saving comes first, so the current setup is kept even when StartBattle stops
				// with an alert.
				SavePrefs();
				StartBattle();
			break;
			case "closeButton" :
				SavePrefs();
				Hide();
			break;
			case "itemNode" :
				// Relies on SelectItem having set currentCharacter and currentSlot, which is the
				// only path that opens the item grid.
				currentCharacter.items[currentSlot] = button._ID;
				currentCharacter.UpdateCharacter();
				ShowTeams();
            break;
        }
	}

    /// <summary>
    /// A context press acts exactly like a normal press.
    /// </summary>
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
