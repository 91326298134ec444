/*
 * Shows a modal panel with the player's castle and account statistics. Show opens it through
 * iManager.DisplayUI only while no instance is stored. Init stores the instance, fills the castle
 * icon, level and player name, builds the statistic rows, then places the content off screen and
 * starts OpenSequence. RebuildAnalytics clones the hidden label and bar templates into the grid in
 * a fixed order. A close or backdrop button runs CloseSequence, which slides the content away,
 * fades the background and removes the UI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalCastleInfo : iManager {
	
	// Object References
	public GameObject Background;
	public GameObject Content1;
	public GameObject Content2;
	/// <summary>
	/// Holds the row transforms; RebuildAnalytics destroys the old entries and replaces its objects
	/// array.
	/// </summary>
	public nui_AutoSizedGridOrdered Grid;
	
	/// <summary>
	/// Both templates stay hidden and serve only as sources for clones, which copy their parent,
	/// local position and scale.
	/// </summary>
	public GameObject Template_AnalyticBar;
	public GameObject Template_AnalyticLabel;
	
	public UILabel InfoText;
	public UILabel PlayerName;
	public UILabel CastleLevel;
	public UISprite CastleIcon;
	
	// Flags
	bool isReady;
	/// <summary>
	/// Set in Init; while it is non-null, Show returns without opening another panel.
	/// </summary>
	public static ModalCastleInfo ActiveInstance;

	public static void Show() {
		if(ActiveInstance!=null) {
			return;
		}
		iManager.DisplayUI("ModalCastleInfo",-6.6f,false);
	}
	
	public override void Init()
	{
		base.Init();
		ActiveInstance = this;
		
		// Init UI
		
		Template_AnalyticLabel.SetActive(false);
		// Hidden before RebuildAnalytics so that only the activated clones appear among the grid's
		// rows.
		Template_AnalyticBar.SetActive(false);
		
		DisplayUtils.SetCastleIcon(Account.CastleLevel,CastleIcon);
		CastleLevel.text = "Level "+Account.CastleLevel.ToString()+" Castle";
		PlayerName.text = Account.DisplayName;
		
		RebuildAnalytics();
		
		// Set up for open animation
		DisplayUtils.SetUIObjectOpacity(Background,0.0f);
		// Both content objects start two screen heights above rest; on an 800-pixel-high screen
		// that is y = 1600.
		Content1.transform.localPosition = Vector3.up*Screen.height*2;
		Content2.transform.localPosition = Vector3.up*Screen.height*2;
		
		StartCoroutine(OpenSequence());
	}
	IEnumerator OpenSequence() {
		// The background fades to 0.75 alpha over 0.25 s, and the content starts its 0.3 s slide
		// to zero 0.2 s later.
		TweenAlpha.Begin(Background.gameObject,0.25f,0.75f);
		
		yield return new WaitForSeconds(0.2f);
		TweenPosition tpc1 = TweenPosition.Begin(Content1,0.3f,Vector3.zero);
		tpc1.to = Vector3.zero;
		tpc1.from = Vector3.up*Screen.height*2;
		TweenPosition tpc2 = TweenPosition.Begin(Content2,0.3f,Vector3.zero);
		tpc2.to = Vector3.zero;
		tpc2.from = Vector3.up*Screen.height*2;
		
		// Input is accepted as soon as the slide starts, not when it finishes.
		isReady = true;
	}
	IEnumerator CloseSequence() {
		// Cleared first, so presses during the close animation are ignored and a second close
		// cannot start.
		isReady = false;
		TweenPosition tpc1 = TweenPosition.Begin(Content1,0.3f,Vector3.zero);
		tpc1.to = Vector3.up*Screen.height*-2;
		tpc1.from = Vector3.zero;
		TweenPosition tpc2 = TweenPosition.Begin(Content2,0.3f,Vector3.zero);
		tpc2.to = Vector3.up*Screen.height*-2;
		tpc2.from = Vector3.zero;
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(Background.gameObject,0.25f,0.0f);
		// Removal waits until the fade has ended: 0.2 s plus 0.3 s gives 0.5 s, after the 0.25 s
		// fade that began at 0.2 s.
		yield return new WaitForSeconds(0.3f);
		iManager.RemoveUI(_mID);
	}
	
	
	
	/// <summary>
	/// Destroys previous rows, then lists five text rows followed by eight progress bars in display
	/// order.
	/// </summary>
	void RebuildAnalytics() {
		// Clear Existing Options
		foreach(Transform t in this.Grid.objects) {
			// Entries can be null, so only live objects are destroyed.
			if (t!=null) {
				GameObject.Destroy(t.gameObject);
			}
		}
		
		List<Transform> items = new List<Transform>();
		
		if(true) {
			int fav = Account.Analytic_FavoriteFighter;
			// Shows "---" when the favourite fighter ID has no entry in character metadata.
			items.Add(AddAnalyticLabel("Favorite Fighter",GameMetadata.Characters.ContainsKey(fav)?Localization.GetString(GameMetadata.Characters[fav].GetName(1)): "---"));
			items.Add(AddAnalyticLabel("Highest Trophy Count",Account.Analytic_HighestTrophyCount.ToString()));
			items.Add(AddAnalyticLabel("Flawless Arena Victories",Account.Analytic_FlawlessPvpVictories.ToString()));
			items.Add(AddAnalyticLabel("Total Arena Victories",Account.Analytic_TotalPvpWins.ToString()));
			items.Add(AddAnalyticLabel("Total Arena Knockouts",Account.Analytic_TotalPvpKnockouts.ToString()));
			
			// Each bar gets a value and a cap, for example castle level 4 against a cap of 10
			// passes 4 and 10 to the bar.
			items.Add(AddAnalyticBar("Castle Level:",Account.CastleLevel,DataUtils.CastleLevelCap));
			items.Add(AddAnalyticBar("Character Level Cap:",Account.CharacterLevelCap,DataUtils.MaximumCharacterLevel));
			// Compares current gold with the storage cap for the present castle level.
			items.Add(AddAnalyticBar("Gold Storage Capacity:",Account.Gold,DataUtils.GetCastleGoldCap(Account.CastleLevel)));
			
			
			items.Add(AddAnalyticBar("Stars Earned:",Account.Analytic_StarsEarned,Account.Analytic_TotalStars));
			items.Add(AddAnalyticBar("Bosses Defeated:",Account.Analytic_BossesDefeated,Account.Analytic_TotalBosses));
			items.Add(AddAnalyticBar("Troops Unlocked:",Account.Analytic_TroopsUnlocked,Account.Analytic_TotalUniqueTroops));
			items.Add(AddAnalyticBar("Elites Acquired:",Account.Analytic_ElitesAcquired,Account.Analytic_TotalElites));
		}
		
		// The new array replaces the grid's list, and repositionNow asks the grid to lay the rows
		// out again.
		Grid.objects = items.ToArray();
		Grid.repositionNow = true;
	}
	
	Transform AddAnalyticLabel(string title, string value) {
		GameObject newOption = Instantiate(Template_AnalyticLabel) as GameObject;
		newOption.SetActive(true);
		
		Transform tr = newOption.transform;
		tr.parent = Template_AnalyticLabel.transform.parent;
		tr.localPosition = Template_AnalyticLabel.transform.localPosition;
		tr.localScale = Template_AnalyticLabel.transform.localScale;
				
		// Each label clone needs an iAnalyticLabel component; if GetComponent returns null, the
		// Set call throws.
		newOption.GetComponent<iAnalyticLabel>().Set(title,value);
		
		return tr;
	}
	
	/// <summary>
	/// Builds one bar row from the hidden template; current and max are given as floats and their
	/// ratio is left to iAnalyticBar.
	/// </summary>
	Transform AddAnalyticBar(string title, float current, float max) {
		GameObject newOption = Instantiate(Template_AnalyticBar) as GameObject;
		newOption.SetActive(true);
		
		Transform tr = newOption.transform;
		tr.parent = Template_AnalyticBar.transform.parent;
		tr.localPosition = Template_AnalyticBar.transform.localPosition;
		tr.localScale = Template_AnalyticBar.transform.localScale;
		
		newOption.GetComponent<iAnalyticBar>().Set(title,current,max);
		
		return tr;
	}
	
	
	// Handle Input
	public override void ButtonPressed (iButton button) {
		// The close buttons work only after opening starts, and not during a close.
		if(!isReady) return;
		SoundManager.ExecuteSoundEvent("ModalMenuClick");
		
		// Both button types start the same close sequence.
		switch(button._TYPE) {
		case "closeButton":
			StartCoroutine(CloseSequence());
			break;
		case "modal":
			StartCoroutine(CloseSequence());
			break;
		}
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		// Context presses are handled exactly like ordinary presses.
		ButtonPressed(button);
	}
	
} //end script
