/*
 * Shows a reward modal for an arena quest chest and walks the player through it in three tapped
 * stages. The static Show stores the chest in a static field and asks iManager to display the
 * modal. Init hides the overlay pieces, parks the content off screen and starts the intro, which
 * slides the content in, lights five medals in turn and stamps the completed label. Taps then
 * advance a state machine: the first opens the crate with effects chosen by the item's quality and
 * reveals the reward, and the second slides everything out and removes the modal. Each sequence
 * clears isClickable while it runs, so taps during an animation are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;

public class ArenaQuestRewardModal : iManager
{
	public UILabel Description;
	public UILabel TapToCollect;
	public UILabel RewardTitle;
	public UILabel Completed;

	public UISprite RewardIcon;
	public UISprite Background;
	public UISprite Burst;

	public UISprite Modal;

	public UISprite Medal1;
	public UISprite Medal2;
	public UISprite Medal3;
	public UISprite Medal4;
	public UISprite Medal5;

	public GameObject Content;
	public GameObject Crate;

	/// <summary>
	/// Static so that the static Show can hand the chest to the instance that DisplayUI creates;
	/// OpenSequence reads it when the first tap is accepted.
	/// </summary>
	private static TreasureChest cachedChest;

	/// <summary>
	/// Cleared at the start of every sequence and set again at its end, so ButtonPressed ignores
	/// taps while an animation plays.
	/// </summary>
	bool isClickable = false;

	private MenuStates menuState = MenuStates.Intro;

	/// <summary>
	/// A chest whose Item is 0 or less shows no modal at all, so OpenSequence never looks such an
	/// id up in GameMetadata.Items.
	/// </summary>
	public static void Show(TreasureChest theCrate)
	{
		if (theCrate.Item <= 0)
			return;

		cachedChest = theCrate;

		iManager.DisplayUI("ArenaQuestRewardModal", -7.8f, false);
	}
	
	public override void Init()
	{
		base.Init();
		
		Background.alpha 	= 0.0f;
		Completed.alpha 	= 0.0f;
		Burst.alpha			= 0.0f;

		// Two screen heights above the centre puts the content out of view; IntroSequence slides
		// it down from this same offset to zero.
		Content.transform.localPosition = Vector3.up * Screen.height * 2.0f;

		// Completed starts 50 times larger and Burst at 1% of its size; the intro later tweens
		// Completed from 500 down to 50 on x and y.
		Completed.cachedTransform.localScale *= 50.0f;
		Burst.cachedTransform.localScale *= 0.01f;

		StartCoroutine(IntroSequence());
	}
	
	private IEnumerator IntroSequence()
	{
		isClickable = false;
		this.menuState = MenuStates.Intro;

		TweenAlpha.Begin(Modal.gameObject, 0.25f, 0.5f);
		TweenAlpha.Begin(Background.gameObject, 0.25f, 1.0f);


		yield return new WaitForSeconds(0.2f);
		
		// Begin only supplies the tween; to and from are set explicitly so it starts at the
		// off-screen offset used in Init.
		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.zero; 
		tpc.from = Vector3.up * Screen.height * 2.0f;
		
		yield return new WaitForSeconds(0.35f);

		// Medals light up in order from 1 to 5: each gets a particle burst and a punch, is tinted
		// after 0.05 s, and the next starts 0.05 s later, about 0.5 s for all five.
		DisplayUtils.LoadUIParticle("ArenaReward_MedalBurst", Medal1.cachedTransform);
		iTween.PunchScale(Medal1.gameObject, Vector3.one * 50.0f, 1.0f);
		yield return new WaitForSeconds(0.05f);
		Medal1.color = new Color(0.4f, 0.9f, 1.0f);

		yield return new WaitForSeconds(0.05f);
		DisplayUtils.LoadUIParticle("ArenaReward_MedalBurst", Medal2.cachedTransform);
		iTween.PunchScale(Medal2.gameObject, Vector3.one * 50.0f, 1.0f);
		yield return new WaitForSeconds(0.05f);
		Medal2.color = new Color(0.4f, 0.9f, 1.0f);
		
		yield return new WaitForSeconds(0.05f);
		DisplayUtils.LoadUIParticle("ArenaReward_MedalBurst", Medal3.cachedTransform);
		iTween.PunchScale(Medal3.gameObject, Vector3.one * 50.0f, 1.0f); 
		yield return new WaitForSeconds(0.05f);
		Medal3.color = new Color(0.4f, 0.9f, 1.0f);
		
		yield return new WaitForSeconds(0.05f);
		DisplayUtils.LoadUIParticle("ArenaReward_MedalBurst", Medal4.cachedTransform);
		iTween.PunchScale(Medal4.gameObject, Vector3.one * 50.0f, 1.0f);
		yield return new WaitForSeconds(0.05f);
		Medal4.color = new Color(0.4f, 0.9f, 1.0f);
		
		yield return new WaitForSeconds(0.05f);
		DisplayUtils.LoadUIParticle("ArenaReward_MedalBurst", Medal5.cachedTransform);
		iTween.PunchScale(Medal5.gameObject, Vector3.one * 50.0f, 1.0f);
		yield return new WaitForSeconds(0.05f);
		Medal5.color = new Color(0.4f, 0.9f, 1.0f);

		yield return new WaitForSeconds(0.05f);
		
		TweenAlpha.Begin(Completed.gameObject, 0.2f, 1.0f);
		// The completed stamp bounces in from scale 500 to 50 while fading in over 0.2 s.
		TweenScale tcs = TweenScale.Begin(Completed.gameObject, 0.7f);
		tcs.method = UITweener.Method.BounceIn;
		tcs.to = new Vector3(50.0f, 50.0f, 1.0f);
		tcs.from = new Vector3(500.0f, 500.0f, 1.0f);

		yield return new WaitForSeconds(0.2f);

		// A brief punch and random shake of the whole content sells the stamp landing, before taps
		// are enabled.
		iTween.PunchScale(Content, new Vector3(0.15f, 0.15f, 0.0f), 1.0f);
		iTween.ShakePosition(Content, new Vector3(MathUtils.GetRandomFloat(-0.1f, 0.1f), MathUtils.GetRandomFloat(-0.1f, 0.1f), 0.0f), 0.3f);
		iTween.ShakeRotation(Content, new Vector3(MathUtils.GetRandomFloat(-5.0f, 5.0f), 0, MathUtils.GetRandomFloat(-5.0f, 5.0f)), 0.3f);

		yield return new WaitForSeconds(0.2f);

		isClickable = true;
	}

	private IEnumerator OpenSequence()
	{
		isClickable = false;

		this.menuState = MenuStates.Open;

		Item item = GameMetadata.Items[cachedChest.Item];

		TweenScale tcs2 = TweenScale.Begin(this.Crate, 0.2f);
		tcs2.method = UITweener.Method.EaseOut;
		tcs2.to = new Vector3(100.0f, 100.0f, 100.0f);
		tcs2.from = new Vector3(75.0f, 75.0f, 75.0f);
		iTween.ShakeRotation(Crate, new Vector3(MathUtils.GetRandomFloat(-5.0f, 5.0f), 0, MathUtils.GetRandomFloat(-5.0f, 5.0f)), 0.1f);

		yield return new WaitForSeconds(0.1f);

		// Quality picks the animation, particle, sound and pause: 2 to 5 map to levels 1 to 4, 6
		// reuses the level 4 animation and sound with the Lvl5 particle, and any other value falls
		// back to level 1. For example quality 4 plays open_03 and waits 1.0 s before the shake.
		switch(item.Quality)
		{
		case 2:
			Crate.animation.Play("open_01");
			DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl1", Crate.transform.parent, new Vector3(0, 0, -14.0f));
			SoundManager.ExecuteSoundEvent("CrateOpened_1");
			yield return new WaitForSeconds(0.3f);
			break;
		case 3:
			Crate.animation.Play("open_02");
			DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl2", Crate.transform.parent, new Vector3(0, 0, -14.0f));
			SoundManager.ExecuteSoundEvent("CrateOpened_2");
			yield return new WaitForSeconds(0.5f);
			break;
		case 4:
			Crate.animation.Play("open_03");
			DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl3", Crate.transform.parent, new Vector3(0, 0, -14.0f));
			SoundManager.ExecuteSoundEvent("CrateOpened_3");
			yield return new WaitForSeconds(1.0f);
			break;
		case 5:
			Crate.animation.Play("open_04");
			DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl4", Crate.transform.parent, new Vector3(0, 0, -14.0f));
			SoundManager.ExecuteSoundEvent("CrateOpened_4");
			yield return new WaitForSeconds(1.0f);
			break;
		case 6:
			Crate.animation.Play("open_04");
			DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl5", Crate.transform.parent, new Vector3(0, 0, -14.0f));
			SoundManager.ExecuteSoundEvent("CrateOpened_4");
			yield return new WaitForSeconds(1.0f);
			break;
		default:
			Crate.animation.Play("open_01");
			DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl1", Crate.transform.parent, new Vector3(0, 0, -14.0f));
			SoundManager.ExecuteSoundEvent("CrateOpened_1");
			yield return new WaitForSeconds(0.3f);
			break;
		}
		
		iTween.PunchScale(Content.gameObject, new Vector3(0.15f, 0.15f, 0.0f), 1.0f);
		iTween.ShakePosition(Content, new Vector3(MathUtils.GetRandomFloat(-0.1f, 0.1f), MathUtils.GetRandomFloat(-0.1f, 0.1f), 0.0f), 0.3f);
		iTween.ShakeRotation(Content, new Vector3(MathUtils.GetRandomFloat(-5.0f, 5.0f), 0, MathUtils.GetRandomFloat(-5.0f, 5.0f)), 0.3f);

		yield return new WaitForSeconds(0.1f);

		// The crate is hidden and the item's icon and name take its place.
		Crate.SetActive(false);

		DisplayUtils.SetItemIcon(cachedChest.Item, RewardIcon);
		TapToCollect.text = "You received:";
		RewardTitle.text = item.Name;

		yield return new WaitForSeconds(0.1f);
		
		TweenAlpha.Begin(Burst.gameObject, 0.1f, 0.0f);

		isClickable = true;
	}
	
	private IEnumerator CloseSequence()
	{
		isClickable = false;

		this.menuState = MenuStates.Close;

		// Slides the content two screen heights downward, the opposite way from the intro's entry.
		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.up * Screen.height * -2.0f;
		tpc.from = Vector3.zero;

		yield return new WaitForSeconds(0.2f);

		TweenAlpha.Begin(Background.gameObject, 0.25f, 0.0f);
		TweenAlpha.Begin(Modal.gameObject, 0.25f, 0.0f);

		yield return new WaitForSeconds(0.3f);

		// Runs after the slide and fade, about 0.5 s after the tap.
		iManager.RemoveUI(_mID);
	}
	
	/// <summary>
	/// With clicks enabled, a tap in Intro starts OpenSequence and a tap in Open starts
	/// CloseSequence; once in Close, taps do nothing.
	/// </summary>
	public override void ButtonPressed(iButton button)
	{
		if (isClickable == false)
			return;

		switch (menuState)
		{
			case MenuStates.Intro:
				StartCoroutine("OpenSequence");
				break;
			case MenuStates.Open:
				StartCoroutine("CloseSequence");
				break;
			case MenuStates.Close:
				break;
		}  
	}
	
	/// <summary>
	/// Context presses behave exactly like normal presses.
	/// </summary>
	public override void ButtonContextPressed(iButton button)
	{
		ButtonPressed(button);
	}
	
	/// <summary>
	/// Each sequence sets its state as it starts, so the modal only moves Intro, Open, Close in
	/// that order.
	/// </summary>
	private enum MenuStates
	{
		Intro,
		Open,
		Close
	}
}
