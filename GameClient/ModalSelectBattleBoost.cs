/*
 * A modal that lets the player choose one battle boost from a grid, and can also list the
 * account's other boosts so they can be bought. Show keeps the list, callback and mode in static
 * fields and asks UI_Menu to display the prefab. Awake then registers the instance, subscribes to
 * boost purchases, builds the grid and starts the slide-in, and buttons are ignored until it ends.
 * Tapping a node shows its details, and tapping the same node again confirms it. Confirming or
 * dismissing runs CloseSequence, which calls the callback with the confirmed id, or -1 if none,
 * and then closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;


public class ModalSelectBattleBoost : UI_Menu
{
	public GameObject	Background;
	public GameObject	Content;
	
	public LocalizedText	Name;
	public LocalizedText	Info;
	public LocalizedText	Description;
	public LocalizedText	PurchaseCost;

	public GameObject	BoostGrid;
	public GameObject	BoostTemplate;
	public GameObject	SelectButton;
	public GameObject	PurchaseButton;
	private GameObject	SelectedBoost;

	private static Action<int>	CachedCallbackHandler;
	private static List<int>	CachedBoosts;
	private static bool			UseAccountBoosts;
	private int					confirmedSelection = -1;
	/// <summary>
	/// Set in Awake; while it is non-null, Show returns early.
	/// </summary>
	public static ModalSelectBattleBoost	ActiveInstance = null;

	public static void Show(List<int> boosts, Action<int> callbackHandler, bool useAccountBoosts = false)
	{
		// A null or empty list is accepted only in account mode, where GetSortedBoosts fills the
		// grid from metadata.
		if((boosts == null || boosts.Count == 0) && !useAccountBoosts)
		{
			Debug.LogError("ModalSelectBattleBoost.Show : No boosts to list.");
			return;
		}

		// Only one instance at a time: a second Show while one is open is dropped, and its
		// callback is never called.
		if(ActiveInstance != null)
			return;

		// These are static because the instance does not exist until Display creates it; Awake and
		// GetSortedBoosts read them.
		CachedCallbackHandler = callbackHandler;
		CachedBoosts = boosts;
		UseAccountBoosts = useAccountBoosts;

		UI_Menu.Display("ModalSelectBattleBoost", false);
	}

	public static void Hide()
	{
		if(ActiveInstance == null)
			return;

		ActiveInstance.Close();
	}

	protected override void Awake()
	{
		base.Awake();

		ActiveInstance = this;
	
		Account.BattleBoostAdded += OnBattleBoostAdded;

		// These are defaults; in account mode BoostSelected switches them to match the ownership
		// of the selected boost.
		SelectButton.SetActive(true);
		PurchaseButton.SetActive(false);

		BoostTemplate.SetActive(false);
		
		RebuildBoosts();

		DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
		// Content starts two screen heights above centre (y = 2160 on a 1080-pixel screen), and
		// OpenSequence slides it to zero.
		Content.transform.localPosition = Vector3.up * Screen.height * 2;

		StartCoroutine(OpenSequence());
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		Account.BattleBoostAdded -= OnBattleBoostAdded;
	}
	
	private bool	isReady = false;
	
	private IEnumerator OpenSequence()
	{
		// While isReady is false, every button handler returns early, so taps during the tween do
		// nothing.
		this.isReady = false;

		LeanTween.alpha(this.Background.gameObject, 0.75f, 0.25f).setEase(LeanTweenType.easeInQuad);
		yield return new WaitForSeconds(0.1f);

		LeanTween.moveLocal(this.Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(0.25f);

		this.isReady = true;
	}

	private IEnumerator CloseSequence()
	{
		this.isReady = false;
		
		LeanTween.moveLocal(this.Content, Vector3.up * Screen.height * -2, 0.3f).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(0.2f);
		
		LeanTween.alpha(this.Background.gameObject, 0.0f, 0.25f);
		yield return new WaitForSeconds(0.3f);

		// The callback fires only after the slide-out and fade. confirmedSelection stays -1 on
		// dismiss, or when the selected boost is not owned in account mode.
		if(CachedCallbackHandler != null)
		{
			CachedCallbackHandler(confirmedSelection);
		}

		this.Close();
	}

	private void	RebuildBoosts()
	{
		this.DestroyImmediateChildren(this.BoostGrid, false);

		// Holds the first node created, so the first boost in sorted order is preselected and its
		// details are shown, but it is not confirmed.
		GameObject	greyed = null;

		List<int>	sortedList = this.GetSortedBoosts();

		for(int i = 0; i < sortedList.Count; ++i)
		{
			Transform	node = this.CreateBoostNode(sortedList[i]);

			if(greyed == null)
				greyed = node.gameObject;
		}

		if(greyed != null)
		{
			this.BoostSelected(greyed);
		}
	}

	/// <summary>
	/// Cached ids missing from metadata are dropped. Boosts with a trophy requirement come after
	/// those without one, and each group is sorted ascending by its own requirement. For example,
	/// levels 5 and 1 plus a 300-trophy boost give [level 1, level 5, trophy 300]. List.Sort is
	/// unstable, so ties may swap.
	/// </summary>
	private List<int>	GetSortedBoosts()
	{
		List<int>	levelSortedArray = new List<int>();
		List<int>	trophySortedArray = new List<int>();
		List<int>	sortedList = new List<int>();

		foreach(int boostId in ModalSelectBattleBoost.CachedBoosts ?? new List<int>())
		{
			if(GameMetadata.BattleBoosts.ContainsKey(boostId) == false)
				continue;

			if(GameMetadata.BattleBoosts[boostId].TrophyRequirement > 0)
				trophySortedArray.Add(boostId);
			else
				levelSortedArray.Add(boostId);
		}

		levelSortedArray.Sort(delegate(int x, int y) {
			return GameMetadata.BattleBoosts[x].LevelRequirement.CompareTo(GameMetadata.BattleBoosts[y].LevelRequirement); });
		trophySortedArray.Sort(delegate(int x, int y) {
			return GameMetadata.BattleBoosts[x].TrophyRequirement.CompareTo(GameMetadata.BattleBoosts[y].TrophyRequirement); });

		foreach(int boostId in levelSortedArray)
			sortedList.Add(boostId);

		foreach(int boostId in trophySortedArray)
			sortedList.Add(boostId);

		// In account mode, metadata boosts are appended after the cached ones in the same two
		// groups. Those skipped are: boosts above level 100, unowned boosts from an event other
		// than the current one, and ids already listed.
		if(ModalSelectBattleBoost.UseAccountBoosts)
		{
			levelSortedArray.Clear();
			trophySortedArray.Clear();

			foreach(BattleBoost boost in GameMetadata.BattleBoosts.Values)
			{
				if(boost.LevelRequirement > 100)
					continue;

				if(boost.EventId > 0 && boost.EventId != GameMetadata.CurrentWorldEventId && Account.HasBattleBoost(boost.ID) == false)
					continue;

				if(sortedList.Contains(boost.ID))
					continue;

				if(GameMetadata.BattleBoosts[boost.ID].TrophyRequirement > 0)
					trophySortedArray.Add(boost.ID);
				else
					levelSortedArray.Add(boost.ID);
			}

			levelSortedArray.Sort(delegate(int x, int y) {
				return GameMetadata.BattleBoosts[x].LevelRequirement.CompareTo(GameMetadata.BattleBoosts[y].LevelRequirement); });
			trophySortedArray.Sort(delegate(int x, int y) {
				return GameMetadata.BattleBoosts[x].TrophyRequirement.CompareTo(GameMetadata.BattleBoosts[y].TrophyRequirement); });

			foreach(int boostId in levelSortedArray)
				sortedList.Add(boostId);

			foreach(int boostId in trophySortedArray)
				sortedList.Add(boostId);
		}

		return sortedList;
	}

	private Transform	CreateBoostNode(int boostId)
	{
		// The clone is placed beside the template with the template's local position and scale;
		// the template itself stays inactive.
		GameObject boostGO = GameObject.Instantiate(this.BoostTemplate) as GameObject;
		boostGO.SetActive(true);

		Transform t = boostGO.transform;
		Transform n = this.BoostTemplate.transform;

		t.SetParent(n.parent);
		t.localPosition = n.localPosition;
		t.localScale = n.localScale;

		boostGO.GetComponent<BattleBoostSelectionNode>().Set(boostId, ModalSelectBattleBoost.UseAccountBoosts);

		return t;
	}

	private void	BoostSelected(GameObject node)
	{
		if(this.SelectedBoost != null && this.SelectedBoost != node)
		{
			this.SelectedBoost.GetComponent<BattleBoostSelectionNode>().SetSelected(false);
		}

		node.GetComponent<BattleBoostSelectionNode>().SetSelected(true);

		// An id unknown to metadata is logged after the node is highlighted but before
		// SelectedBoost changes.
		if(GameMetadata.BattleBoosts.ContainsKey(node.GetId()) == false)
		{
			Debug.LogError(string.Format("Invalid Boost Node Selected [{0}]", node.GetId()));
			return;
		}

		BattleBoost	boost = GameMetadata.BattleBoosts[node.GetId()];

		// A second tap on the selected node acts as confirm; in account mode this only happens if
		// the boost is owned.
		if(this.SelectedBoost == node)
		{
			if(ModalSelectBattleBoost.UseAccountBoosts == false || Account.HasBattleBoost(boost.ID))
				this.ConfirmSelection();
		}
		else
		{
			this.SelectedBoost = node;
			this.Name.SetText(boost.NameId);

			if(ModalSelectBattleBoost.UseAccountBoosts) // viewing unowned buffs
			{
				if(Account.HasBattleBoost(boost.ID))
				{
					this.SelectButton.SetActive(true);
					this.PurchaseButton.SetActive(false);
					this.Info.SetText(string.Format("{0} {1}", boost.APCost, Localization.GetString(Localization.CommonStrings.AP)));
					this.Description.SetText(boost.DescriptionId);
				}
				else if(boost.LevelRequirement <= Account.CastleLevel && boost.TrophyRequirement <= Account.Trophies)
				{
					this.SelectButton.SetActive(false);
					this.PurchaseButton.SetActive(true);

					int cost = boost.PurchaseCost;
					cost = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.SALE_BATTLE_BOOST, cost, boost.ID);
					cost = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.PLAYER_EVENT, cost);

					this.PurchaseCost.SetText(string.Format("{0}{1}", DisplayUtils.GetCurrencyIcon(boost.PurchaseCurrencyType), cost)); 
					this.Info.SetText(string.Format("{0} {1}", boost.APCost, Localization.GetString(Localization.CommonStrings.AP)));
					this.Description.SetText(boost.DescriptionId);
				}
				else
				{
					// A locked boost shows its first unmet requirement; the level is checked
					// before trophies.
					if(boost.LevelRequirement > Account.CastleLevel)
						this.Description.SetText(Localization.CommonStrings.PlayerLevelRequirementEx, 0, boost.LevelRequirement);
					else if(boost.TrophyRequirement > Account.Trophies)
						this.Description.SetText(Localization.CommonStrings.ReachTrophiesToUnlock, 0, LogCharacters.Trophy, boost.TrophyRequirement);

					this.Info.SetText(Localization.CommonStrings.Unavailable);
					this.SelectButton.SetActive(false);
					this.PurchaseButton.SetActive(false);
				}
			}
			else // viewing owned buffs
			{
				this.Info.SetText(string.Format("{0} {1}", boost.APCost, Localization.GetString(Localization.CommonStrings.AP)));
				this.Description.SetText(boost.DescriptionId);
			}
		}
	}

	/// <summary>
	/// Always starts closing, even when nothing was recorded, so an unowned pick in account mode
	/// closes with whatever confirmedSelection already holds.
	/// </summary>
	private void	ConfirmSelection()
	{
		if(this.SelectedBoost != null)
		{
			if(ModalSelectBattleBoost.UseAccountBoosts == false || Account.HasBattleBoost(this.SelectedBoost.GetId()))
			{
				SoundManager.ExecuteSoundEvent("Select");
				this.confirmedSelection = this.SelectedBoost.GetId();
			}
		}

		this.StartCoroutine(this.CloseSequence());
	}

	private void	PurchaseBoost()
	{
		if(this.SelectedBoost == null)
			return;

		if(ModalSelectBattleBoost.UseAccountBoosts == false)
			return;

		if(GameMetadata.BattleBoosts.ContainsKey(this.SelectedBoost.GetId()) == false)
		{
			Debug.LogError(string.Format("Invalid Boost Node Selected [{0}]", this.SelectedBoost.GetId()));
			return;
		}

		BattleBoost	boost = GameMetadata.BattleBoosts[this.SelectedBoost.GetId()];

		if(Account.HasBattleBoost(boost.ID) == false)
		{
			// The modal does not confirm here; it confirms when Account raises BattleBoostAdded.
			Account.PurchaseBattleBoost(boost.ID, 1, "Modal", null, null);
		}
		else
		{
			this.ConfirmSelection();
		}
	}

	private void OnBattleBoostAdded(int boostId)
	{
		// This reacts to any added boost, whatever its id, by confirming the currently selected
		// node.
		SoundManager.ExecuteSoundEvent("Purchase");

		this.ConfirmSelection();
	}

	//	Button Handlers

	public void	OnDismiss()
	{
		if(!this.isReady)
			return;

		this.StartCoroutine(this.CloseSequence());
	}

	public void	OnBattleBoostTapped(GameObject node)
	{
		if(!this.isReady)
			return;

		this.BoostSelected(node);
	}

	public void	OnConfirmSelection()
	{
		if(!this.isReady)
			return;

		this.ConfirmSelection();
	}

	public void	OnPurchaseSelection()
	{
		if(!this.isReady)
			return;

		this.PurchaseBoost();
	}
}
