/*
 * Drives the campaign map screen, which shows either a world view of zone nodes or one zone's
 * mission nodes, as chosen by Account.CurrentMapMode. Init records the screen, starts a coroutine
 * that plays any pending story dialogue, then restores the saved pan and zoom and builds the map.
 * Building clones hidden template nodes for each zone or mission into _Nodes and collects the ids
 * that became unlocked since they were last seen; the coroutine animates those ids once its
 * dialogue has finished. Pan and zoom are stored per map in PlayerPrefs, saved before every switch
 * or close and read back after the new map is built. Button presses arrive as type strings and are
 * routed in ButtonPressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.AppUtilities;
 
public class BattleMapMenu : iManager
{
	public static string MenuToReturnTo = "MainMenu";
	public static void Show()
	{
		// Init sets ActiveInstance, so a second Show while the menu is already registered does
		// nothing.
		if (ActiveInstance == null)
		{
			DisplayUI("BattleMapMenu");
		}
	}
	public static void Hide()
	{
		if (ActiveInstance != null)
		{
			RemoveUI(ActiveInstance._mID);
		}
	}

	public UILabel _MapTitle;
	public GameObject _WorldMapButton;
	public GameObject _MapInfoButton;

    public UIPanel MapPanel;
	public UIDraggablePanel MapDragPanel;
	public Transform MapZoomObject;
	public Transform MapContainer;
	public TBPinchToScale ZoomController;

	public GameObject MapChest;
	public UILabel StarCounter;

	public UICenterOnTarget Centerer;
	public GameObject _TemplateZoneNode;
	public GameObject _TemplateMissionNode;
	public GameObject PreviewZones;
	public GameObject WorldEventAlert;
	public GameObject WorldEventNode;
	public GameObject EliteDraftNode;

	public GameObject WorldEventButton;
	
	/// <summary>
	/// Live node clones keyed by zone or mission id. RebuildMap destroys and clears them, and an id
	/// may occur only once per build because Dictionary.Add throws on a duplicate key.
	/// </summary>
	private Dictionary<int, Transform> _Nodes = new Dictionary<int, Transform>();
	/// <summary>
	/// Instance of the loaded map artwork; each build destroys the previous one before loading the
	/// next.
	/// </summary>
	private Transform MapPrefab;

	public static BattleMapMenu ActiveInstance;

	/// <summary>
	/// Filled during a build with ids whose state flag is false but which are now unlocked (zones)
	/// or completed (missions); the unlock sequences read these lists to animate those nodes.
	/// </summary>
	private List<int> unlockedMissions = new List<int>();
	private List<int> unlockedZones = new List<int>();

	public override void Init ()
	{
		base.Init ();
		
		ActiveInstance = this;
		PlayerPrefs.SetString("LastMenu", "BattleMap");
		
		if(Account.Gold >= DataUtils.GetCastleGoldCap(Account.CastleLevel))
		{
			TutorialManager.Instance.GoldCapReached();
		}
		
		iQuickTab.Create("BattleMapMenu");

		PlayerPrefs.SetInt("mm_lbm", 0);
		// Templates stay hidden and serve only as sources for clones, which are activated one by
		// one as they are made.
		_TemplateZoneNode.SetActive(false);
		_TemplateMissionNode.SetActive(false);

		// StartCoroutine runs the coroutine synchronously up to its first yield. So when a story
		// case switches CurrentZone and the mode to ZONE, that happens before ReadMapInfo and
		// RebuildMap below, and the zone map is the one built and restored.
		StartCoroutine(HandleCustomEvents());

		ReadMapInfo();
		RebuildMap();
	}

	private IEnumerator HandleCustomEvents()
	{
		if(!PlayerPrefs.HasKey("lmc"))
		{
			PlayerPrefs.SetInt("lmc", 0);
		}

		// Gate for the wait loop below: dialogue callbacks set it through NextSequence, and the
		// default case sets it at once so the coroutine goes straight on.
		sequenceReady = false;
		switch(PlayerPrefs.GetInt("lmc"))
		{
			// Bot 1st Battle Complete
			case 3:
				// Chains two steps: after the dialogue, ShowBattlePackOfferModal either shows the
				// offer with NextSequence as its callback or calls NextSequence directly.
				Account.ShowDialogue(Account.Dialogues.LordBot_1_Midmap, ShowBattlePackOfferModal);
				break;

			// Bunk 1st Battle Complete
			case 14:
				Account.ShowDialogue(Account.Dialogues.Big_Chief_1_Midmap, NextSequence);
				break;

			// Urmuk 1st Battle Complete
			case 23:
				Account.ShowDialogue(Account.Dialogues.Urmuk_1_Midmap, NextSequence);
				break;

			// Faceless 1st Battle Complete
			case 30:
				Account.ShowDialogue(Account.Dialogues.Faceless_Knight_1_Midmap, NextSequence);
				break;

			// Banditron 1st Battle Complete
			case 39:
				Account.ShowDialogue(Account.Dialogues.Banditron_1_Midmap, NextSequence);
				break;

			// Dragon 1st Battle Complete
			case 48:
				Account.ShowDialogue(Account.Dialogues.KingDragon_1_Midmap, NextSequence);
				break;

			// Bunk 6th Battle Complete
			case 9:
			{
				// ShowDialogue reports whether it showed anything; only then is the player moved
				// into the zone, which later makes the coroutine show the new-zone modal instead
				// of the zone reveal.
				bool showedDialogue = Account.ShowDialogue(Account.Dialogues.Big_Chief_6_MapEnter, NextSequence);
				if(showedDialogue)
				{
					Account.CurrentZone = 2;
					Account.CurrentMapMode = Account.MapModes.ZONE;
				}
				break;
			}

			// Urmuk 6th Battle Complete
			case 18:
			{
				bool showedDialogue = Account.ShowDialogue(Account.Dialogues.Urmuk_6_MapEnter, NextSequence);
				if(showedDialogue)
				{
					Account.CurrentZone = 3;
					Account.CurrentMapMode = Account.MapModes.ZONE;
				}
				break;
			}

			// Faceless 6th Battle Complete
			case 55:
			{
				bool showedDialogue = Account.ShowDialogue(Account.Dialogues.Faceless_Knight_6_MapEnter, NextSequence);
				if(showedDialogue)
				{
					Account.CurrentZone = 4;
					Account.CurrentMapMode = Account.MapModes.ZONE;
				}
				break;
			}

			// Banditron 6th Battle Complete
			case 34:
			{
				bool showedDialogue = Account.ShowDialogue(Account.Dialogues.Banditron_6_MapEnter, NextSequence);
				if(showedDialogue)
				{
					Account.CurrentZone = 5;
					Account.CurrentMapMode = Account.MapModes.ZONE;
				}
				break;
			}

			// Dragon 6th Battle Complete
			case 43:
			{
				bool showedDialogue = Account.ShowDialogue(Account.Dialogues.KingDragon_6_MapEnter, NextSequence);
				if(showedDialogue)
				{
					Account.CurrentZone = 6;
					Account.CurrentMapMode = Account.MapModes.ZONE;
				}
				break;
			}

			default:
				sequenceReady = true;
				break;
		}

		// Polls once per frame until a dialogue or offer callback opens the gate.
		while(sequenceReady == false)
		{
			yield return null;
		}

		// World mode animates newly unlocked zones; zone mode first shows the zone modal, and its
		// dismissal starts the mission reveal.
		if(Account.CurrentMapMode == Account.MapModes.WORLD)
		{
			StartCoroutine(UnlockNewZoneNodes_Sequence());
		}
		else
		{
			ModalNewZone.Show(Account.CurrentZone, OnNewZoneModalDismissed);
		}
	}
	
	private void ShowBattlePackOfferModal()
	{
		// A missing key is created as 0, so the offer shows until a non-zero value is stored.
		if(!PlayerPrefs.HasKey("mbos"))
		{
			PlayerPrefs.SetInt("mbos", 0);
		}

		if(PlayerPrefs.GetInt("mbos") == 0)
		{
			ModalBundleOffer.Show(NextSequence);
		}
		else
		{
			NextSequence();
		}
	}

	private void NextSequence()
	{
		sequenceReady = true;
	}
	
	public override void OnCleanup()
	{
		base.OnCleanup ();
		SetMapInfo();
	}
	
	private void SetMapInfo()
	{
		// Keys are per map: world mode uses "w" and zone 3 uses "3", giving "map3_s", "map3_px"
		// and "map3_py". The mode and zone must still be those of the map on screen when this
		// runs.
		string prefix = (Account.CurrentMapMode == Account.MapModes.WORLD ? "w" : Account.CurrentZone.ToString());
		
		PlayerPrefs.SetString("map" + prefix + "_s", ZoomController.ScaleAmount.ToString());
		PlayerPrefs.SetString("map" + prefix + "_px", MapPanel.cachedTransform.localPosition.x.ToString());
		PlayerPrefs.SetString("map" + prefix + "_py", MapPanel.cachedTransform.localPosition.y.ToString());
		PlayerPrefs.Save();
	}

	private void ReadMapInfo()
	{
		float scale = 1.0f;
		float xPos = 0.0f;
		float yPos = 0.0f;
		string prefix = (Account.CurrentMapMode == Account.MapModes.WORLD ? "w" : Account.CurrentZone.ToString());
		
		// If the scale entry is missing or not a number, TryParse fails and leaves scale at 0, so
		// the check below restores 1 and the position stays at 0,0. Position entries are read only
		// when a scale was saved.
		if(float.TryParse(PlayerPrefs.GetString("map" + prefix + "_s"), out scale))
		{
			xPos = float.Parse(PlayerPrefs.GetString("map" + prefix + "_px"));
			yPos = float.Parse(PlayerPrefs.GetString("map" + prefix + "_py"));
		}

		if(scale <= 0)
		{
			scale = 1.0f;
		}

		MapPanel.cachedTransform.localPosition = new Vector3(xPos, yPos, MapPanel.cachedTransform.localPosition.z);
		ZoomController.ScaleAmount = scale;
		ZoomController.IdealScaleAmount = scale;
	}

	public override void OnClose ()
	{
		base.OnClose ();
		SetMapInfo();
	}

	/// <summary>
	/// Always clears the old nodes first so node ids can be added again; it builds nothing when the
	/// mode is neither WORLD nor ZONE.
	/// </summary>
	public void RebuildMap()
	{
		foreach(Transform trans in _Nodes.Values)
		{
			Destroy(trans.gameObject);
		}
		_Nodes.Clear();

		WorldEventButton.SetActive(Account.WorldEventsAccessible);
		
		if(Account.CurrentMapMode == Account.MapModes.WORLD)
		{
			BuildWorldMap();
		}

		if(Account.CurrentMapMode == Account.MapModes.ZONE)
		{
			BuildZoneMap();
		}
	}

	private void BuildWorldMap()
	{
		_MapTitle.text = "The Realm";
		_WorldMapButton.SetActive(false);
		_MapInfoButton.SetActive(false);
		EliteDraftNode.SetActive(true);
		
		// Shows earned over total stars across all zones, for example "12 / 60".
		StarCounter.text = Account.Analytic_StarsEarned.ToString() + " / " + Account.Analytic_TotalStars.ToString();

		if(MapContainer != null)
		{
			if(MapPrefab != null)
			{
				Destroy(MapPrefab.gameObject);
			}
			// World artwork always comes from "UI/Maps/W1" and is reset to sit at the container's
			// origin at unit scale.
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("UI/Maps/W1"));
			MapPrefab = go.transform;
			MapPrefab.parent = MapContainer;	
			MapPrefab.localPosition = Vector3.zero;
			MapPrefab.localScale = Vector3.one;
			MapPrefab.localRotation = Quaternion.identity;	
		}
		MapDragPanel.scale = new Vector3(0.5f, 0.5f, 0);
		Centerer.Centering = new Vector3(1, 1, 0);
		
		MapChest.SetActive(false);

		// The event node appears only when events are accessible and one is active, placed at the
		// event's own coordinates.
		if(Account.WorldEventsAccessible && WorldEvent.CurrentWorldEventActive)
		{
			WorldEventNode.SetActive(true);
			Account.ShowWorldEventStartedDialogue();

			WorldEvent currentEvent = Account.CurrentWorldEvent;
			WorldEventNode.transform.localPosition = new Vector3(currentEvent.EventLocationX, currentEvent.EventLocationY, 0);
		}
		else
		{
			WorldEventNode.SetActive(false);
		}

		unlockedZones.Clear();

		// A zone counts as newly unlocked when its stored flag is false yet IsUnlocked now returns
		// true.
		foreach(KeyValuePair<int, bool> pair in Account.ZoneStates)
		{
			if(!pair.Value)
			{
				Zone wZone = GameMetadata.Zones[pair.Key];
				if(wZone.IsUnlocked())
				{
					unlockedZones.Add(pair.Key);
				}
			}
		}

		List<Zone> zones = Account.GetAllZones();
		foreach(Zone zone in zones)
		{
			if(zone.MapType == MapTypes.AFO)
			{
				continue;
			}

			GameObject go = GameObject.Instantiate(_TemplateZoneNode) as GameObject;
			go.SetActive(true);
			Transform trans = go.transform;
			// Clones share the template's parent and scale; their position comes from the zone's
			// locale values.
			trans.transform.parent	   = _TemplateZoneNode.transform.parent;
			trans.transform.localScale = _TemplateZoneNode.transform.localScale;
			trans.transform.localPosition = new Vector3(zone.LocaleX, zone.LocaleY);
			_Nodes.Add(zone.ID, trans);
			
			iZoneNode zoneNode = go.GetComponent<iZoneNode>();
			if(zoneNode != null)
			{
				// The third argument marks newly unlocked zones. _ID and _TYPE let ButtonPressed
				// route a tap to ZoneNodePressed, and UnlockNewZoneNodes_Sequence matches nodes by
				// _ID.
				zoneNode.SetInfo(zone, this, unlockedZones.Contains(zone.ID));
				zoneNode._Owner = this;
				zoneNode._ID 	= zone.ID;
				zoneNode._TYPE 	= "zoneNode";
			}
		}


		PreviewZones.SetActive(true);
		

		// The world-map tutorial step runs only until the team has been selected.
		if(Account.CurrentMapMode == Account.MapModes.WORLD && Account.CurrentMission == 1 && !TutorialManager.Instance.SequenceTutOver && !TutorialManager.Instance.teamSelected)
		{
			TutorialManager.Instance.WorldMap();
		}
		
		// Complements the check above: before team selection the tutorial's world-map step runs,
		// after it the team-selection step is completed instead.
		if(Account.CurrentMapMode == Account.MapModes.WORLD && Account.CurrentMission == 1 && !TutorialManager.Instance.SequenceTutOver && TutorialManager.Instance.teamSelected)
		{
			TutorialManager.Instance.CompleteTeamSelection();
		}
	}
	private void BuildZoneMap()
	{
		_WorldMapButton.SetActive(true);
		_MapInfoButton.SetActive(true);
		EliteDraftNode.SetActive(false);
		
		Zone zone = Account.GetZone(Account.CurrentZone);
		if(zone != null)
		{
			_MapTitle.text = zone.Name;
		}
		else
		{
			_MapTitle.text = "Sub Map";
		}
		
		if(MapContainer != null)
		{
			if(MapPrefab != null)
			{
				Destroy(MapPrefab.gameObject);
			}
			// Zone artwork is loaded by id, so zone 3 loads "UI/Maps/Z3".
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("UI/Maps/Z" + zone.ID.ToString()));
			MapPrefab = go.transform;
			MapPrefab.parent = MapContainer;	
			MapPrefab.localPosition = Vector3.zero;
			MapPrefab.localScale = Vector3.one;
			MapPrefab.localRotation = Quaternion.identity;	
		}
		
		// In zone mode an active event shows only as an alert; the event node itself is hidden.
		WorldEventAlert.SetActive(Account.WorldEventsAccessible && WorldEvent.CurrentWorldEventActive);
		WorldEventNode.SetActive(false);

		StarCounter.text = Account.Analytic_StarsEarnedForZone(Account.CurrentZone).ToString() + " / " + Account.Analytic_TotalStarsForZone(Account.CurrentZone).ToString();
		
		MapDragPanel.scale = new Vector3(0.5f, 0.5f, 0);
		Centerer.Centering = new Vector3(1, 0, 0);
		
		// Rolled again on every zone build, so the chest may appear or vanish each time the zone
		// map is rebuilt.
		SetMapChestForZone(zone);
		
		unlockedMissions.Clear();
		
		// A mission counts as newly unlocked when its stored flag is false yet it appears in
		// CompletedMissions.
		foreach(KeyValuePair<int, bool> pair in Account.MissionStates)
		{
			if(!pair.Value)
			{
				if(Account.account.CompletedMissions.ContainsKey(pair.Key))
				{
					unlockedMissions.Add(pair.Key);
				}
			}
		}
		
		List<Mission> missions = Account.GetAllMissionsForZone(Account.CurrentZone);
		// List.Reverse works in place, so nodes are created last to first relative to the returned
		// order.
		missions.Reverse();
		
		foreach(Mission mission in missions)
		{
			if(mission.MissionType == TorlaNex.MightAndMayhem.Client.Models.MissionTypes.AFO)
			{
				// AFO missions are skipped here, as the world map skips AFO zones.
				continue;
			}
			
			GameObject go = GameObject.Instantiate(_TemplateMissionNode) as GameObject;
			go.SetActive(true);
			Transform trans = go.transform;
			trans.transform.parent 		= _TemplateMissionNode.transform.parent;
			trans.transform.localScale 	= _TemplateMissionNode.transform.localScale;
			trans.transform.localPosition = new Vector3(mission.LocaleX, mission.LocaleY);

			// Only mission 1 is tagged, and only while the tutorial sequence is running and the
			// current mission is 1.
			if(!TutorialManager.Instance.SequenceTutOver && Account.CurrentMission == 1 && mission.ID == 1)
			{
				trans.gameObject.tag = "TutorialHighlight";
			}

			_Nodes.Add(mission.ID, trans);
			
			iMissionNode missionNode = go.GetComponent<iMissionNode>();
			if(missionNode != null)
			{
				missionNode.SetInfo(mission, this, unlockedMissions.Contains(mission.ID));
				missionNode._Owner = this;
				missionNode._ID 	= mission.ID;
				missionNode._TYPE 	= "missionNode";
			}
		}

		PreviewZones.SetActive(false);

		if(Account.CurrentMapMode == Account.MapModes.ZONE && Account.CurrentMission == 1 && !TutorialManager.Instance.SequenceTutOver)
		{
			TutorialManager.Instance.FirstBattleMap();
		}
	}

	private void OnNewZoneModalDismissed()
	{
		StartCoroutine(UnlockNewMissionNodes_Sequence());
	}
	
	private IEnumerator UnlockNewMissionNodes_Sequence()
	{
		// The first wait lets Init finish building, which fills unlockedMissions. With ids 4 and 7
		// and both nodes present, 4 unlocks at 0.5 s and 7 at 1.0 s; an id with no matching node
		// is skipped without a delay.
		yield return new WaitForSeconds(0.5f);
		
		foreach(int id in unlockedMissions)
		{
			foreach(iMissionNode node in iMissionNode.ActiveMissionNodes)
			{
				if(node.mission.ID == id)
				{
					node.SetUnlocked();
					yield return new WaitForSeconds(0.5f);
					break;
				}
			}
		}
	}
	
	private IEnumerator UnlockNewZoneNodes_Sequence()
	{
		// Same timing as the mission sequence, matching zone nodes by the _ID set in
		// BuildWorldMap.
		yield return new WaitForSeconds(0.5f);
		
		foreach(int id in unlockedZones)
		{
			foreach(iZoneNode node in iZoneNode.ActiveZoneNodes)
			{
				if(node._ID == id)
				{
					node.SetUnlocked();
					yield return new WaitForSeconds(0.5f);
					break;
				}
			}
		}
	}

	private void ZoneUnlocked(int var)
	{
		// These handlers hand RebuildMap to RegisterEventPump rather than calling it, and only
		// when the mode whose nodes the event affects is on screen: zones for world mode, missions
		// for zone mode.
		if(Account.CurrentMapMode == Account.MapModes.WORLD)
		{
			RegisterEventPump(RebuildMap);
		}
	}

	private void MissionFailed(int var)
	{
		if(Account.CurrentMapMode == Account.MapModes.ZONE)
		{
			RegisterEventPump(RebuildMap);
		}
	}

	private void MissionReady(int var)
	{
		if(Account.CurrentMapMode == Account.MapModes.ZONE)
		{
			RegisterEventPump(RebuildMap);
		}
	}

	private void MissionTimerActivated(int var)
	{
		if(Account.CurrentMapMode == Account.MapModes.ZONE)
		{
			RegisterEventPump(RebuildMap);
		}
	}
	
	private void MissionUnlocked(int var)
	{
		if(Account.CurrentMapMode == Account.MapModes.ZONE)
		{
			RegisterEventPump(RebuildMap);
		}
	}

    public void ZoneNodePressed(int id)
	{
		Zone zone = Account.GetZone(id);
		if(zone == null)
		{
			return;
		}

		// Locked zones ignore the press. The order matters: the world view is saved under the
		// world keys before the mode changes, and the zone's saved view is read only after its map
		// has been built.
		if(zone.IsUnlocked())
		{
			SetMapInfo();
			
			Account.CurrentMapMode = Account.MapModes.ZONE;
			Account.CurrentZone = id;
			
			RebuildMap();
			ReadMapInfo();
		}
	}
	
	private void GotoBarracks()
	{
		BarracksMenu.MenuToReturnTo = "BattleMapMenu";
		BarracksMenu.Show();
	}
	
	private void SetMapChestForZone(Zone zone)
	{
		// The chest shows only when NextMapChest has passed and the roll is below 20; a roll below
		// 5 also makes it locked. The flag is reset first so an earlier locked roll never carries
		// over.
		int chestRoll = MathUtils.GetRandomInt(0, 100);
		chestIsLocked = false;
		if(Account.account.NextMapChest <= ServerTime.Now && chestRoll < 20)
		{
			if(chestRoll < 5)
			{
				chestIsLocked = true;
			}
			MapChest.SetActive(true);
			MapChest.transform.localPosition = new Vector3(zone.ChestPositionX, zone.ChestPositionY, 0);
		}
		else
		{
			MapChest.SetActive(false);
		}
	}
	
	/// <summary>
	/// The chest is hidden and opened after 0.7 s, passing the locked flag from the last roll to
	/// Account.OpenMapChest.
	/// </summary>
	private IEnumerator OpenMapChest()
	{
		iTween.PunchScale(MapChest, new Vector3(1,1,0), 1);
		DisplayUtils.LoadUIParticle("Menu_Map_Open", MapChest.transform, Vector3.back * 100);
		
		yield return new WaitForSeconds(0.7f);
		
		MapChest.SetActive(false);
		
		Account.OpenMapChest(chestIsLocked);
	}
	
	private bool sequenceReady;
	private bool chestIsLocked;
	private static Dictionary<string, int> tb;

	/// <summary>
	/// Routes by the button's type string; types without a case are ignored.
	/// </summary>
	public override void ButtonPressed (iButton button)
	{
		switch(button._TYPE)
		{
			case "map":
				iMissionNode.DeselectAll();
				break;
			case "mapChest":
				StartCoroutine(OpenMapChest());
				break;
			case "showMapInfo":
				ModalNewZone.Show(Account.CurrentZone, null, true);
				break;
			case "zoneNode":
				ZoneNodePressed(button._ID);
				break;
			case "backButton":
				SoundManager.ExecuteSoundEvent("MenuClick");
				MainMenu.Show();
				break;
			case "multiplayer":
				SoundManager.ExecuteSoundEvent("MenuClick");
				MultiplayerMenu.Show();
				break;
			case "challengeBot":
				SoundManager.ExecuteSoundEvent("MenuClick");
				iAlert.ShowAlert("Not Yet Implemented.", "The Challenge Bot system is currently under construction and will be available in a future update.", "Okay");
				break;
			case "trainTroops":
				SoundManager.ExecuteSoundEvent("MenuClick");
				ModalTrainingWindow.Show();
				break;
			case "openBarracks":
				SoundManager.ExecuteSoundEvent("MenuClick");
				BarracksMenu.MenuToReturnTo = "BattleMapMenu";
				BarracksMenu.Show();
				break;
			case "shopMenu":
				SoundManager.ExecuteSoundEvent("MenuClick");
				ShopMenu.Show();
				break;
			case "eventShop":
				SoundManager.ExecuteSoundEvent("MenuClick");
				WorldEventShop.Show();
				break;
			case "worldEvent":
				SoundManager.ExecuteSoundEvent("MenuClick");
				WorldEventMenu.Show();
				break;
			case "dailyQuest":
				SoundManager.ExecuteSoundEvent("MenuClick");
				DailyQuestMenu.Show();
				break;
			case "eliteDraft":
				DraftBattleMenu.Show();
				break;
			case "returnToWorldMap":
				SoundManager.ExecuteSoundEvent("MenuClick");
				// Only applies in zone mode, using the same save, switch, rebuild, read order as
				// ZoneNodePressed so each map keeps its own view.
				if(Account.CurrentMapMode == Account.MapModes.ZONE)
				{
					SetMapInfo();
	
					Account.CurrentMapMode = Account.MapModes.WORLD;
					
					RebuildMap();
					ReadMapInfo();
				}
				break;
				
			case "MokuPreview":
				ModalPreviewZone.Show(12, null);
				break;
			case "WastelandsPreview":
				ModalPreviewZone.Show(13, null);
				break;
			case "BandakuPreview":
				ModalPreviewZone.Show(14, null);
				break;
		}
	}

	public override void ButtonContextPressed (iButton button)
	{
		// Context presses behave exactly like normal presses.
		ButtonPressed(button);
	}
}
