using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Shows what a purchased shop bundle holds (currencies, battle boosts, battle flag, character);
/// its item crates are then opened in the crate modal. The contents were credited when the
/// purchase was confirmed, so this screen only shows them.
/// </summary>
public class ModalOpenShopBundle : iManager
{
	public GameObject Background;
	public GameObject Content;
	public UILabel Currencies;
	public UILabel BattleBoosts;
	public UISprite BattleFlagIcon;
	public UISprite CharacterIcon;

	bool isReady = false;

	private static ModalOpenShopBundle ActiveInstance;
	/// <summary>
	/// Static because Show runs before the instance exists.
	/// </summary>
	static ShopBundleData cachedBundle;
	static Action CompletionHandler;

	public static void Show(ShopBundleData bundle)
	{
		Show(bundle, null);
	}

	public static void Show(ShopBundleData bundle, Action completionHandler)
	{
		if (ActiveInstance != null || bundle == null)
			return;

		cachedBundle = bundle;
		CompletionHandler = completionHandler;
		DisplayUI("ModalOpenShopBundle", -5.6f, false);
	}

	public override void Init()
	{
		base.Init();
		ActiveInstance = this;

		string currencies = string.Empty;
		if (cachedBundle.Gold > 0) currencies += DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold) + cachedBundle.Gold + " ";
		if (cachedBundle.Gems > 0) currencies += DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + cachedBundle.Gems + " ";
		if (cachedBundle.Orbs > 0) currencies += DisplayUtils.GetCurrencyIcon(CurrencyTypes.Orbs) + cachedBundle.Orbs;
		Currencies.text = currencies.Trim();

		// One line per boost, for example "Heal x5".
		BattleBoosts.text = string.Join("\n", cachedBundle.BattleBoosts
			.Where(b => GameMetadata.BattleBoosts.ContainsKey(b.Key))
			.Select(b => GameMetadata.BattleBoosts[b.Key].Name + " x" + b.Value).ToArray());

		BattleFlagIcon.enabled = cachedBundle.BattleFlag > 0;
		if (cachedBundle.BattleFlag > 0)
			DisplayUtils.SetBattleFlagIcon(cachedBundle.BattleFlag, BattleFlagIcon);

		CharacterIcon.enabled = cachedBundle.Character > 0;
		if (cachedBundle.Character > 0)
			DisplayUtils.SetCharacterIcon(cachedBundle.Character, 1, CharacterIcon);

		DisplayUtils.SetUIObjectOpacity(Background, 0);
		// Content starts two screen heights above the centre so it slides in from off screen.
		Content.transform.localPosition = Vector3.up * (Screen.height * 2);

		StartCoroutine(OpenSequence());
	}

	public override void OnClose()
	{
		base.OnClose();
		if (ActiveInstance == this) ActiveInstance = null;
	}

	IEnumerator OpenSequence()
	{
		TweenAlpha.Begin(Background, 0.25f, 0.75f);
		yield return new WaitForSeconds(0.2f);

		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.zero;
		tpc.from = Vector3.up * (Screen.height * 2);
		yield return new WaitForSeconds(0.3f);

		isReady = true;
	}

	/// <summary>
	/// The crates open after this modal is gone; the completion handler runs when they are done,
	/// or at once for a bundle without crates.
	/// </summary>
	IEnumerator CloseSequence()
	{
		isReady = false;

		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.up * (Screen.height * -2);
		tpc.from = Vector3.zero;
		yield return new WaitForSeconds(0.2f);

		TweenAlpha.Begin(Background, 0.25f, 0);
		yield return new WaitForSeconds(0.3f);

		List<TreasureChest> crates = cachedBundle.Items ?? new List<TreasureChest>();
		if (crates.Count > 0)
		{
			ModalCrateBundle.Show(crates, CompletionHandler);
		}
		else if (CompletionHandler != null)
		{
			CompletionHandler();
		}

		RemoveUI(_mID);
	}

	public override void ButtonPressed(iButton button)
	{
		if (!isReady) return;

		switch (button._TYPE)
		{
			case "open":
				SoundManager.ExecuteSoundEvent("ModalMenuClick");
				StartCoroutine(CloseSequence());
				break;
		}
	}

	public override void ButtonContextPressed(iButton button)
	{
		ButtonPressed(button);
	}
}
