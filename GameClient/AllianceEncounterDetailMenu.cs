/*
 * Shows the detail popup for one alliance raid encounter: its text, battle-type icon, banner, up
 * to five loot icons, and either a battle button or a return button. The static Show method stores
 * the encounter id and asks UI_Menu to display the menu, and Awake then reads that id to fill the
 * view and start the slide-in. Raid events from GameOperations either open the battle menu or
 * start the slide-out. The isReady flag is true while an open or close animation runs, and every
 * tap handler ignores input while it is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using System;

public class AllianceEncounterDetailMenu : UI_Menu
{
	// Inspector
	public GameObject Background;
	public GameObject Content;
	public LocalizedText Stage;
	public LocalizedText EncounterName;
	public LocalizedText EncounterDescription;
	public LocalizedText TimeToComplete;
	public LocalizedText EncounterLevel;
	public LocalizedText Objective;
	public RawImage Banner;
	public Image BattleType;
	public GameObject BattleButton;
	public GameObject ReturnButton;
	public GameObject LootGrid;
	public GameObject LootItemTemplate;

	/// <summary>
	/// Set to true at the start of each open and close sequence, and cleared after the open
	/// sequence ends or when a begin request is sent. While it is true, the tap handlers return at
	/// once.
	/// </summary>
	private bool isReady;

	public static AllianceEncounterDetailMenu ActiveInstance;

	/// <summary>
	/// Passes the encounter id from Show to Awake, which runs after UI_Menu.Display builds the
	/// menu. Awake and OpenSequence read it, and so does the begin request.
	/// </summary>
	private static int cachedEncounterId = 0;

	#region INITIALIZATION
	public static void Show( int encounterId )
	{
		// Does nothing if a detail menu is already open, so the open menu keeps its own encounter.
		if ( ActiveInstance != null ) return;

		if ( AllianceEncounterBattleMenu.ActiveInstance != null )
		{
			AllianceEncounterBattleMenu.Hide();
		}

		cachedEncounterId = encounterId;

		UI_Menu.Display( "AllianceEncounterDetailMenu" );
	}

	public static void Hide()
	{
		if ( ActiveInstance == null ) return;

		ActiveInstance.Close();
	}

	protected override void Awake()
	{
		base.Awake();

		// Closes an existing instance, if there is one, before this one is stored as the new
		// ActiveInstance.
		Hide();

		ActiveInstance = this;

		GameOperations.OnAllianceRaidCompleted += OnAllianceRaidCompleted;
		GameOperations.OnAllianceRaidEncounterStarted += OnAllianceRaidEncounterStarted;
		GameOperations.OnAllianceRaidEncounterCompleted += OnAllianceRaidEncounterCompleted;

		LootItemTemplate.SetActive(false);

		// Needs an active raid on the alliance, and the id from Show must be a key in the
		// encounter table.
		AllianceRaid raid = GameMetadata.AllianceRaids[ Account.Alliance.ActiveRaid.Id ];
		AllianceRaidEncounter encounter = GameMetadata.AllianceRaidEncounters[ cachedEncounterId ];

		EncounterName.SetText(encounter.NameId);
		EncounterDescription.SetText(encounter.DescriptionId);

		EncounterLevel.SetText( Account.Alliance.ActiveRaid.GetRaidLevel().ToString() );
		TimeToComplete.SetText( DisplayUtils.ConvertSecondsToLongTimeString( encounter.Duration ) );
		Objective.SetText( encounter.ObjectiveId );

		// Horde and boss encounters get a fixed stage text and an icon. Any other type gets a
		// formatted stage line made from the encounter's order, the raid's encounter count and the
		// difficulty name, and its icon is left as it was.
		switch ( encounter.BattleType )
		{
			case BattleTypes.AllianceHorde:
				Stage.SetText( 22 );
				BattleType.sprite = SpriteMap.GetSprite( "icon_horde_flat" );
				break;

			case BattleTypes.AllianceBoss:
				Stage.SetText( 21 );
				BattleType.sprite = SpriteMap.GetSprite( "icon_boss_flat" );
				break;

			default:
				Stage.SetText( 3407, 0, encounter.ProgressionOrder, raid.Encounters.Count, AllianceRaidData.GetNameForDifficulty( Account.Alliance.ActiveRaid.Difficulty ) );
				break;
		}

		DisplayUtils.SetRegionBanner(encounter.BannerId, Banner, false);
		RebuildEncounterLootDrops( encounter );

		// raid state
		if ( Account.Alliance.ActiveRaid.ActiveEncounter != null && Account.Alliance.ActiveRaid.ActiveEncounter.Id == cachedEncounterId )
		{
			// If this encounter is the raid's active one, the player can only go back to the
			// battle. Otherwise they can start it.
			BattleButton.SetActive(false);
			ReturnButton.SetActive(true);
		}
		else
		{
			BattleButton.SetActive(true);
			ReturnButton.SetActive(false);
		}

		// start open sequence
		DisplayUtils.SetUIObjectOpacity(Background, 0.0F);

		// Puts the content two screen heights above its resting spot. On a 1080-pixel-high screen
		// it starts at y = 2160, and OpenSequence slides it back to zero.
		Content.transform.localPosition = new Vector3(0, Screen.height * 2, 0);
		StartCoroutine(OpenSequence());
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		GameOperations.OnAllianceRaidCompleted -= OnAllianceRaidCompleted;
		GameOperations.OnAllianceRaidEncounterStarted -= OnAllianceRaidEncounterStarted;
		GameOperations.OnAllianceRaidEncounterCompleted -= OnAllianceRaidEncounterCompleted;
	}
	#endregion

	#region ANIMATION SEQUENCES					
	IEnumerator OpenSequence()
	{
		isReady = true;

		// The background fades to 0.75 alpha over 0.25 s. The content slide starts 0.2 s later and
		// runs for 0.3 s, so the sequence waits 0.5 s in all before any tutorial.
		LeanTween.alpha( Background, 0.75F, 0.25F );

		yield return new WaitForSeconds( 0.2F );

		LeanTween.moveLocal( Content, Vector3.zero, 0.3F ).setEaseOutQuad();

		yield return new WaitForSeconds( 0.3F );

		AllianceRaidEncounter encounter = GameMetadata.AllianceRaidEncounters[ cachedEncounterId ];

		// At most one tutorial runs per opening. The boss tutorial is checked first, and each only
		// runs until it has been marked completed.
		if ( !Account.ContextualTutorialHasCompleted( ContextualTutorials.AllianceRaidBoss_1 ) && encounter.BattleType == BattleTypes.AllianceBoss )
		{
			Tutorial_FirstBoss();
		}
		else if ( !Account.ContextualTutorialHasCompleted( ContextualTutorials.AllianceRaidHorde_1 ) && encounter.BattleType == BattleTypes.AllianceHorde )
		{
			Tutorial_FirstHorde();
		}

		// Input opens again as soon as the tutorial dialogue has been shown, without waiting for
		// it to be dismissed.
		isReady = false;
	}

	IEnumerator CloseSequence( bool returnToBattle = false )
	{
		isReady = true;

		// The content slides two screen heights down while the background fades 0.2 s later. The
		// close happens after 0.5 s, once the battle menu has been shown if returnToBattle is set.
		LeanTween.moveLocal( Content, Vector3.up * Screen.height * -2, 0.3F ).setEaseInQuad();

		yield return new WaitForSeconds( 0.2F );

		LeanTween.alpha( Background, 0.0F, 0.25F );

		yield return new WaitForSeconds( 0.3F );

		if ( returnToBattle )
		{
			AllianceEncounterBattleMenu.Show();
		}

		Close();
	}
	#endregion

	#region INTERNAL HELPER METHODS
	private void RebuildEncounterLootDrops( AllianceRaidEncounter encounter )
	{
		// clean up anything present in grid
		DestroyImmediateChildren( LootGrid );

		List<AllianceLootTableData> potentialRares = new List<AllianceLootTableData>();
		List<AllianceLootTableData> potentialCommons = new List<AllianceLootTableData>();

		// sort all loot items for this encounter
		foreach ( AllianceLootTableData lootData in encounter.ItemLootTable )
		{
			// Only entries for the active raid's difficulty are shown.
			if ( lootData.Difficulty != Account.Alliance.ActiveRaid.Difficulty ) continue;

			// Negative ids count as rares. Non-negative ids must exist in the item table to be
			// shown, and all others are logged and skipped.
			if ( lootData.Id < 0 )
			{
				potentialRares.Add( lootData );
			}
			else if ( GameMetadata.Items.ContainsKey( lootData.Id ) )
			{
				potentialCommons.Add( lootData );
			}
			else
			{
				Debug.LogError( string.Format( "Invalid Loot reward with id [{0}]", lootData.Id ) );
			}
		}

		// sort items
		potentialRares.Sort( delegate ( AllianceLootTableData x, AllianceLootTableData y )
		{
			// Sorts in descending order, so an id of -1 comes before -3.
			return y.Id.CompareTo( x.Id );
		} );

		potentialCommons.Sort( delegate ( AllianceLootTableData x, AllianceLootTableData y )
		{
			// Sorts commons by ascending item quality.
			return GameMetadata.Items[ x.Id ].Quality.CompareTo( GameMetadata.Items[ y.Id ].Quality );
		} );

		// add loot nodes to grid
		List<Transform> lootNodes = new List<Transform>();

		// Rares fill the five slots first, then commons, then boosts. With 3 rares and 4 commons,
		// 2 commons get a slot and no boost is shown.
		foreach ( AllianceLootTableData data in potentialRares )
		{
			if ( lootNodes.Count >= 5 ) break;

			lootNodes.Add( CreateEncounterItemLootNode( data.Id ) );
		}

		foreach ( AllianceLootTableData data in potentialCommons )
		{
			if ( lootNodes.Count >= 5 ) break;

			lootNodes.Add( CreateEncounterItemLootNode( data.Id ) );
		}

		foreach ( AllianceLootTableData data in encounter.BattleBoostLootTable )
		{
			if ( lootNodes.Count >= 5 ) break;

			lootNodes.Add( CreateEncounterBoostLootNode( data.Id ) );
		}
	}

	private Transform CreateEncounterItemLootNode( int itemId )
	{
		// create a new menu option from the prefab
		GameObject obj = Instantiate( LootItemTemplate );
		obj.SetActive( true );

		// reparent for positioning
		Transform templateTransform = LootItemTemplate.transform;
		Transform nodeTransform = obj.transform;

		// Each copy takes the template's parent, position and scale, and the grid layout places it
		// from there.
		nodeTransform.SetParent( templateTransform.parent );
		nodeTransform.localPosition = templateTransform.localPosition;
		nodeTransform.localScale = templateTransform.localScale;

		// set its visual appearance
		DisplayUtils.SetItemIcon( itemId, obj.GetComponentInChildren<RawImage>() );

		// OnLootNodeTapped reads this tag and id to pick the item or boost tooltip.
		obj.SetSid( "item" );
		obj.SetId( itemId );

		return nodeTransform;
	}

	private Transform CreateEncounterBoostLootNode( int boostId )
	{
		// create a new menu option from the prefab
		GameObject obj = Instantiate( LootItemTemplate );
		obj.SetActive( true );

		// reparent for positioning
		Transform templateTransform = LootItemTemplate.transform;
		Transform nodeTransform = obj.transform;

		nodeTransform.SetParent( templateTransform.parent );
		nodeTransform.localPosition = templateTransform.localPosition;
		nodeTransform.localScale = templateTransform.localScale;

		// set its visual appearance
		DisplayUtils.SetAbilityIcon( GameMetadata.BattleBoosts[ boostId ].AbilityID, obj.GetComponentInChildren<RawImage>() );

		obj.SetSid( "boost" );
		obj.SetId( boostId );

		return nodeTransform;
	}
	#endregion

	#region REQUEST METHODS
	void BeginRaidEncounter()
	{
		// Only players listed as alliance members can start an encounter. Members below Member
		// rank get an alert naming the required rank instead.
		if ( !Account.Alliance.Members.ContainsKey( Account.AccountID ) ) return;

		AllianceMemberData member = Account.Alliance.Members[ Account.AccountID ];

		// member rank is to low
		if ( member.Rank < AllianceRanks.Member )
		{
			ModalPushAlert.ShowAlert( Localization.GetString( 39, LogColors.WrapTitle( Localization.GetString( AllianceMemberData.GetLocalizationKeyForRank( AllianceRanks.Member ) ) ) ) );

			return;
		}

		// Clears the busy flag before the request, so taps still work while waiting for the
		// server's reply.
		isReady = false;

		GameOperations.RequestBeginAllianceRaidEncounter( cachedEncounterId );
	}
	#endregion

	#region RESPONSE METHODS
	private void OnAllianceRaidCompleted()
	{
	}

	private void OnAllianceRaidEncounterStarted()
	{
		// Runs when the server reports the encounter has started. It opens the battle menu without
		// closing this one.
		AllianceEncounterBattleMenu.Show();
	}

	private void OnAllianceRaidEncounterCompleted()
	{
		// Any encounter completion closes this menu with the normal slide-out.
		StartCoroutine( CloseSequence() );
	}
	#endregion

	#region INPUT
	public void OnLootNodeTapped( GameObject source )
	{
		if ( isReady ) return;

		// Tags other than "item" and "boost" are ignored.
		string itemType = source.GetSid();

		switch ( itemType )
		{
			case "item":
				Tooltip.ShowItemTooltip( source.GetId(), source.transform.position );
				break;

			case "boost":
				Tooltip.ShowBattleBoostTooltip( source.GetId(), source.transform.position );
				break;
		}
	}

	public void OnBeginEncounterTapped()
	{
		if ( isReady ) return;

		BeginRaidEncounter();
	}

	public void OnReturnTapped()
	{
		if ( isReady ) return;

		// Closes this menu and opens the battle menu once the slide-out is done.
		StartCoroutine( CloseSequence( true ) );
	}

	public void OnInfoTapped()
	{
		if ( isReady ) return;

		ModalAllianceBattleRules.Show();
	}

	public void OnCloseTapped()
	{
		if ( isReady ) return;

		StartCoroutine( CloseSequence() );
	}
	#endregion

	#region TUTORIAL
	private void Tutorial_FirstBoss()
	{
		// The boss tutorial shows four dialogue lines. When the dialogue ends,
		// Tutorial_FirstBoss_2 runs and marks the tutorial as done.
		ModalCharacterDialogue.Show( new CharacterDialogue[] {
			new CharacterDialogue( DialogueCharacters.QuestBot, new string[] { Localization.GetString( 40 )
				, Localization.GetString( 41 )
				, Localization.GetString( 42 )
				, Localization.GetString( 43 )
				}, Alignment.RIGHT )
			}, Tutorial_FirstBoss_2, true );
	}

	private void Tutorial_FirstBoss_2()
	{
		// Once this is marked, OpenSequence won't show the boss tutorial again.
		Account.ContextualTutorialCompleted( ContextualTutorials.AllianceRaidBoss_1 );
	}

	private void Tutorial_FirstHorde()
	{
		// The horde tutorial shows two lines, then Tutorial_FirstHorde_2 marks it as done.
		ModalCharacterDialogue.Show( new CharacterDialogue[] {
			new CharacterDialogue( DialogueCharacters.QuestBot, new string[] { Localization.GetString( 44 )
				, Localization.GetString( 45 )
				}, Alignment.RIGHT )
			}, Tutorial_FirstHorde_2, true );
	}

	private void Tutorial_FirstHorde_2()
	{
		Account.ContextualTutorialCompleted( ContextualTutorials.AllianceRaidHorde_1 );
	}
	#endregion
}
