using UnityEngine;
using UnityEngine.UI;
using System;

using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Reward pop-up with an icon: an item, a battle boost, or a reward shown with a battle-boost
/// style icon (crates). Title, subject and icon scale and fade in at an offset; a tap fades them
/// out and runs the press handler.
/// </summary>
public class ModalLootPopup : UI_Menu
{
	public LocalizedText Title;
	public LocalizedText Subject;
	public RawImage Icon;

	public Image Dimmer;

	public GameObject TapToContinue;

	private static ModalLootPopup ActiveInstance;

	//
	// Configuration
	//
	private enum IconTypes
	{
		Item,
		BattleBoost
	}

	private static string CachedTitle = string.Empty;
	private static string CachedSubject = string.Empty;
	private static int CachedIconId;
	private static IconTypes CachedIconType;

	private static Action CachedPressHandler = null;
	private static Vector3 CachedOffset = new Vector3();

	private static bool CachedShowDimmer = false;

	//
	// Launch
	//
	/// <summary>
	/// iconId is a battle boost id; crates have boost ids of their own.
	/// </summary>
	public static void ShowReward(string title, string subject, int iconId, Action onPressHandler, Vector3 offset, bool showDimmer = false)
	{
		Show(title, subject, iconId, IconTypes.BattleBoost, onPressHandler, offset, showDimmer);
	}

	public static void ShowItem(string title, int itemId, Action onPressHandler, Vector3 offset, bool showDimmer = false)
	{
		string name = GameMetadata.Items.ContainsKey(itemId) ? GameMetadata.Items[itemId].Name : string.Empty;
		Show(title, name, itemId, IconTypes.Item, onPressHandler, offset, showDimmer);
	}

	public static void ShowBattleBoost(string title, int boostId, Action onPressHandler, Vector3 offset, bool showDimmer = false)
	{
		string name = GameMetadata.BattleBoosts.ContainsKey(boostId) ? GameMetadata.BattleBoosts[boostId].Name : string.Empty;
		Show(title, name, boostId, IconTypes.BattleBoost, onPressHandler, offset, showDimmer);
	}

	private static void Show(string title, string subject, int iconId, IconTypes iconType, Action onPressHandler, Vector3 offset, bool showDimmer)
	{
		// A newer popup replaces the open one instead of being ignored.
		if (ActiveInstance != null)
		{
			Destroy(ActiveInstance.gameObject);
		}

		CachedTitle = title;
		CachedSubject = subject;
		CachedIconId = iconId;
		CachedIconType = iconType;

		CachedPressHandler = onPressHandler;
		CachedOffset = offset;

		CachedShowDimmer = showDimmer;

		UI_Menu.Display("ModalLootPopup", false);
	}

	protected override void Awake ()
	{
		base.Awake ();

		ModalLootPopup.ActiveInstance = this;

		DisplayUtils.SetAlpha(Dimmer, CachedShowDimmer ? 0.50f : 0);
		TapToContinue.SetActive(CachedShowDimmer);

		this.Title.SetText(CachedTitle);
		this.Subject.SetText(CachedSubject);

		if (CachedIconType == IconTypes.Item)
		{
			DisplayUtils.SetItemIcon(CachedIconId, this.Icon);
		}
		else
		{
			DisplayUtils.SetBattleBoostIcon(CachedIconId, this.Icon);
		}

		this.Title.alpha = 0;
		this.Subject.alpha = 0;
		DisplayUtils.SetAlpha(this.Icon, 0);

		// Each part starts at unit scale at its offset position and tweens to its layout scale.
		foreach (Transform part in new Transform[] { this.Title.cachedTransform, this.Subject.cachedTransform, this.Icon.transform })
		{
			Vector3 destScale = part.localScale;
			part.localPosition += CachedOffset;
			part.localScale = Vector3.one;

			LeanTween.scale(part.gameObject, destScale, 0.2f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.alpha(part.gameObject, 1, 0.2f).setEase(LeanTweenType.easeOutQuad);
		}
	}

	//
	// Events
	//
	public void OnDismissCompleted(object obj)
	{
		if (CachedPressHandler != null)
			CachedPressHandler();

		this.Close();
	}

	bool _dismissed;

	public void OnTapped()
	{
		// Guards against a second tap scheduling the handler and Close twice.
		if (_dismissed)
			return;

		_dismissed = true;

		LeanTween.alpha(this.Title.gameObject, 0, 0.2f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.alpha(this.Subject.gameObject, 0, 0.2f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.alpha(this.Icon.gameObject, 0, 0.2f).setEase(LeanTweenType.easeOutQuad);

		// Delayed to match the fade, so the handler and Close run after the pop-up has faded out.
		AlertManager.RegisterEvent(0.2f, OnDismissCompleted);
	}
}
