using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

/// <summary>
/// Plays a treasure chest: drop, tap to open, then one notice per reward above zero, in a fixed
/// order, crediting each to the account. The completion callback runs as the chest vanishes.
/// </summary>
public class iChest : iManager
{
	public UILabel _Title;
	public UISprite _Burst;
	public UISlicedSprite _Modal;
	public GameObject _TapToOpen;

	private static iChest ActiveInstance;
	/// <summary>
	/// Static because Show sets them before Init runs on the new instance.
	/// </summary>
	static TreasureChest chest;
	static System.Action cachedCompletionCallback;

	enum Progressions
	{
		Init,
		Dropped,
		Opened
	}
	private Progressions progress = Progressions.Init;

	GameObject chestObj;
	private bool sequenceReady = false;

	public static void Show(TreasureChest theChest)
	{
		Show(theChest, false, null);
	}

	/// <summary>
	/// A null or empty chest shows nothing and runs the callback at once. As a modal the chest
	/// opens over the current screens without clearing them.
	/// </summary>
	public static void Show(TreasureChest theChest, bool asModal, System.Action completionCallback)
	{
		if (theChest == null || theChest.ChestType == ChestTypes.None)
		{
			if (completionCallback != null) completionCallback();
			return;
		}

		// Any open chest is destroyed so only one sequence credits rewards at a time.
		if (ActiveInstance != null) Destroy(ActiveInstance.gameObject);

		chest = theChest;
		cachedCompletionCallback = completionCallback;
		DisplayUI("iChest", -0.8f, false, asModal);
	}

	public override void Init()
	{
		base.Init();
		ActiveInstance = this;
		progress = Progressions.Init;

		_Modal.alpha = 0;
		_Title.alpha = 0;
		_Burst.alpha = 0;
		_TapToOpen.SetActive(false);

		_Title.text = "Treasure Chest!";

		StartCoroutine(Begin());
	}

	/// <summary>
	/// The chest model is named after its type; types without a model of their own use the
	/// medium chest.
	/// </summary>
	private static string GetChestModel(ChestTypes type)
	{
		switch (type)
		{
			case ChestTypes.Small: return "Small";
			case ChestTypes.Large: return "Large";
			case ChestTypes.Locked: return "Locked";
			case ChestTypes.Boss: return "Boss";
			case ChestTypes.Crate: return "Crate";
			case ChestTypes.Gift: return "Gift";
			default: return "Medium";
		}
	}

	IEnumerator Begin()
	{
		TweenAlpha mta = TweenAlpha.Begin(_Modal.gameObject, 0.2f, 0.8f);
		mta.method = UITweener.Method.EaseOut;
		mta.from = 0;
		yield return new WaitForSeconds(0.1f);

		string model = GetChestModel(chest.ChestType);
		switch (model)
		{
			case "Large":
			case "Boss":
			case "Locked":
				SoundManager.ExecuteSoundEvent("ChestDrop_Large");
				break;
			case "Small":
			case "Gift":
				SoundManager.ExecuteSoundEvent("ChestDrop_Small");
				break;
			default:
				SoundManager.ExecuteSoundEvent("ChestDrop_Medium");
				break;
		}

		chestObj = Instantiate(Resources.Load("UI/Prefabs/TreasureChest_" + model, typeof(GameObject))) as GameObject;

		GiftChestModal.DropChest(this, chestObj, chest, new Vector3(0, -190, -485), new Vector3(200, 200, 200));

		TweenAlpha lta = TweenAlpha.Begin(_Burst.gameObject, 0.5f, 0.25f);
		lta.method = UITweener.Method.EaseOut;
		lta.from = 0;

		yield return new WaitForSeconds(0.1f);

		TweenAlpha tta = TweenAlpha.Begin(_Title.gameObject, 0.2f, 1f);
		tta.method = UITweener.Method.EaseOut;
		tta.from = 0;

		yield return new WaitForSeconds(1);

		_TapToOpen.SetActive(true);
		DisplayUtils.FadeUIObjectOpacity(_TapToOpen, 0, 1, 0.2f);
		// Only from this point does a tap start OpenSequence.
		progress = Progressions.Dropped;
	}

	IEnumerator OpenSequence()
	{
		_TapToOpen.SetActive(false);
		// Further taps do nothing, so rewards are only granted once.
		progress = Progressions.Opened;

		SoundManager.ExecuteSoundEvent("ChestOpened");
		if (chestObj != null) chestObj.animation.Play("open");

		yield return new WaitForSeconds(0.3f);

		if (chest.Gold > 0)
		{
			if (TutorialManager.InBattle) TutorialManager.Instance.Tally_Gold();
			sequenceReady = false;
			iNotice.Show("You found:", DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold) + chest.Gold, NextSequence, Vector3.zero);
			Account.Gold += chest.Gold;
			while (!sequenceReady) yield return null;
		}
		if (chest.Orbs > 0)
		{
			if (TutorialManager.InBattle) TutorialManager.Instance.Tally_Orbs();
			sequenceReady = false;
			iNotice.Show("You found:", DisplayUtils.GetCurrencyIcon(CurrencyTypes.Orbs) + chest.Orbs, NextSequence, Vector3.zero);
			Account.Orbs += chest.Orbs;
			while (!sequenceReady) yield return null;
		}
		if (chest.Gems > 0)
		{
			if (TutorialManager.InBattle) TutorialManager.Instance.Tally_Gems();
			sequenceReady = false;
			iNotice.Show("You found:", DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + chest.Gems, NextSequence, Vector3.zero);
			Account.Gems += chest.Gems;
			while (!sequenceReady) yield return null;
		}
		if (chest.Item > 0)
		{
			// The item itself was added when the chest was received.
			if (TutorialManager.InBattle) TutorialManager.Instance.Tally_Crafting();
			sequenceReady = false;
			iMaterialAcquired.Show("You found:", chest.Item, NextSequence, Vector3.zero);
			WorkshopMenu.AutoScrollToTarget = true;
			WorkshopMenu.DefaultSelection = chest.Item;
			while (!sequenceReady) yield return null;
		}
		if (chest.BattleBoost > 0)
		{
			sequenceReady = false;
			iBattleBoostAcquired.Show("Found a Battle Boost!", chest.BattleBoost, NextSequence, Vector3.zero);
			Account.AddBattleBoost(chest.BattleBoost, 1);
			while (!sequenceReady) yield return null;
		}

		if (chestObj != null)
		{
			TweenScale.Begin(chestObj, 0.35f, chestObj.transform.localScale * 0.01f);
		}
		yield return new WaitForSeconds(0.15f);

		if (cachedCompletionCallback != null) cachedCompletionCallback();
		if (chestObj != null) Destroy(chestObj);
		RemoveUI(_mID);
	}

	void NextSequence()
	{
		sequenceReady = true;
	}

	public override void ButtonPressed(iButton button)
	{
		if (progress == Progressions.Dropped)
		{
			StartCoroutine(OpenSequence());
		}
	}

	public override void ButtonContextPressed(iButton button)
	{
		ButtonPressed(button);
	}
}
