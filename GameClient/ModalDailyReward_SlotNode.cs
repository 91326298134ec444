/*
 * Runs one daily-reward slot as a reel that cycles sixteen icons, speeding up then slowing down,
 * and lands on the DailyRewardOptions entry indexed by the slot's GetId. A tap starts a spin, cuts
 * a running spin short, or picks the reward once spun. The static hasSelectedReward is shared by
 * all slots, so one pick blocks every other slot.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

using TorlaNex.MightAndMayhem.Client.Data;

public class ModalDailyReward_SlotNode : MonoBehaviour {
	
	public Image Icon;
	public Image IconAlpha;
	public Image IconCover;
	public Image Background;

	private int rewardCounter = 0;
	
	public bool canSpin;
	public bool isSpinning;
	public bool hasSpun;
	public static bool hasSelectedReward = false;
	
	void Awake() {
		DisplayUtils.SetAlpha(IconAlpha, 0f);
		DisplayUtils.SetAlpha(IconCover, 0f);
	}
	
	public void Reset(float delay = 0f) {
		canSpin = true;
		hasSelectedReward = false;
		
		DisplayUtils.SetAlpha(IconCover, 0f);
		DisplayUtils.SetAlpha(IconAlpha, 0f);
		Icon.sprite = SpriteMap.GetSprite("iDR0");
		LeanTween.punchScale(Icon.gameObject, 0.1f, 0.25f);
		
		StartCoroutine(Idle_Routine(delay));
	}

	public void Spin() {
		if(canSpin == false) return;
		if(isSpinning == true) return;

		hasSpun = false;
		isSpinning = true;
		
		if(DailyRewardModal.ActiveInstance != null) {
			DailyRewardModal.ActiveInstance.SpinningHasStarted();
		}
		
		StartCoroutine(Spin_Routine());
	}

	IEnumerator Spin_Routine() {
		// The delay starts at 0.25s and shrinks 10% per tick until it is 0.05s or less, which
		// takes 16 ticks. It then grows 10% per tick until it reaches 0.25s, which takes 18 ticks,
		// so an uninterrupted spin shows 34 icons.
		float delay = 0.25f;
		IconAlpha.sprite = SpriteMap.GetSprite(string.Format("iDR{0}", Account.account.DailyRewardOptions[gameObject.GetId()]));

		rewardCounter = MathUtils.GetRandomInt(0, 16);
		
		// A tap during the spin clears canSpin, which ends both loops at once and jumps to the
		// final icon.
		while(delay > 0.05f && canSpin == true) {
			SoundManager.ExecuteSoundEvent("Spin");
			rewardCounter = (rewardCounter + 1) % 16;
			SetRewardIcon(true, delay);
			yield return new WaitForSeconds(delay);
			delay *= 0.9f;
		}
		
		while(delay < 0.25f && canSpin == true) {
			SoundManager.ExecuteSoundEvent("Spin");
			rewardCounter = (rewardCounter + 1) % 16;
			SetRewardIcon(true, delay);
			yield return new WaitForSeconds(delay);
			delay *= 1.1f;
		}
		
		yield return null;

		// The settled icon comes from DailyRewardOptions and not from rewardCounter, so the random
		// cycling never changes the reward.
		SetRewardIcon(false, 0.25f);

		// Flash
		IconAlpha.transform.localScale = Vector3.one;
		DisplayUtils.SetAlpha(IconCover, 1f);
		DisplayUtils.SetAlpha(IconAlpha, 1f);
		LeanTween.alpha(IconAlpha.gameObject, 0f, 0.15f);
		LeanTween.scale(IconAlpha.gameObject, Vector3.one * 2f, 0.15f);
		
		isSpinning = false;
		canSpin = false;
		hasSpun = true;
	}
	
	IEnumerator SelectReward_Routine() {
		if(DailyRewardModal.ActiveInstance != null) {
			DailyRewardModal.ActiveInstance.RewardSelected();
		}

		LeanTween.alpha(Background.gameObject, 0f, 0.1f);

		// Flash
		IconAlpha.transform.localScale = Vector3.one;
		DisplayUtils.SetAlpha(IconAlpha, 1f);
		LeanTween.alpha(IconAlpha.gameObject, 0f, 0.15f);
		LeanTween.scale(IconAlpha.gameObject, Vector3.one * 2f, 0.15f);

		Transform transform = this.transform;
		
		foreach(Transform child in transform.parent.gameObject.GetImmediateChildren()) {
			if(child == transform) continue;

			ModalDailyReward_SlotNode slot = child.GetComponent<ModalDailyReward_SlotNode>();
			if(slot != null) {
				slot.FadeOut();
			}
		}

		yield return new WaitForSeconds(0.15f);
		
		GameOperations.RequestDailyReward(Account.account.DailyRewardOptions[gameObject.GetId()]);
	}
	
	IEnumerator Idle_Routine(float delay) {
		if(delay > 0f) {
			yield return new WaitForSeconds(delay);
		}
		
		// Checked again after the wait, because a tap or another slot's pick may have changed the
		// state meanwhile.
		if(hasSelectedReward == false && canSpin == true && isSpinning == false) {
			Spin();
		}
	}
	
	void SetRewardIcon(bool isRandom, float punchDuration) {
		if(isRandom == true) {
			Icon.sprite = SpriteMap.GetSprite(string.Format("iDR{0}", (rewardCounter + 1)));
		}
		else {
			Icon.sprite = SpriteMap.GetSprite(string.Format("iDR{0}", Account.account.DailyRewardOptions[gameObject.GetId()]));
		}
	}
	
	public void FadeOut() {
		LeanTween.alpha(Icon.gameObject, 0f, 0.1f);
		LeanTween.alpha(IconCover.gameObject, 0f, 0.1f);
		LeanTween.alpha(Background.gameObject, 0f, 0.1f);
	}
	
	/// <summary>
	/// An idle slot starts spinning, a spinning one is cancelled, and a spun one picks its reward
	/// once DailyRewardModal.AllReady is true.
	/// </summary>
	public void OnTapped() {
		if(hasSelectedReward == true) return;

		if(canSpin == true && isSpinning == false) {
			Spin();
		}
		else if(isSpinning == true) {
			Debug.LogFormat("Canceling spin");
			canSpin = false;
		}
		else if(hasSpun == true && hasSelectedReward == false && DailyRewardModal.AllReady == true) {
			hasSelectedReward = true;
			StartCoroutine(SelectReward_Routine());
		}
	}
	
}
