/*
 * Shows a dialog where the player claims an account reward. Show stores the reward statically and
 * opens the menu by name. Awake fills the labels for the reward's condition, hides the background,
 * places the content off-screen and starts OpenSequence, which fades and slides it in and then
 * allows a claim. Claiming redeems the reward by its ID and runs CloseSequence, which slides the
 * content out, fades the background, sets DraftBattleMenu.isReady and closes.
 */
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class ModalClaimAccountReward : UI_Menu
{
	public GameObject Background;

	public GameObject Content;

	public UnityEngine.UI.Image RewardIcon;

	public UnityEngine.UI.RawImage RewardBanner;

	public LocalizedText Title;

	public LocalizedText Subtitle;

	public LocalizedText RewardInfo;

	/// <summary>
	/// Awake reads this, so Show must set it before the menu instance is created.
	/// </summary>
	private static AccountReward cachedReward = null;

	public static ModalClaimAccountReward ActiveInstance = null;

	/// <summary>
	/// Claim taps work only after the slide-in. CloseSequence clears the flag before its first
	/// yield, so a second tap cannot redeem twice.
	/// </summary>
	private bool isReady = false;

	public static void Show(AccountReward reward)
	{
		cachedReward = reward;

		Display ("ModalClaimAccountReward", false);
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

		// A condition with no case here leaves the labels, banner and icon as the prefab set them.
		switch (cachedReward.RewardCondition)
		{
		case AccountRewardConditions.HasBarney:
			// Ugly check for if the account already has barney
			if(Account.HasCharacter(Characters.Barney))
			{
				RewardBanner.gameObject.SetActive(false);
				RewardIcon.gameObject.SetActive(true);
				RewardInfo.SetText("^1");
			}else{
				RewardBanner.gameObject.SetActive(true);
				RewardIcon.gameObject.SetActive(false);
				RewardInfo.SetText(Localization.IDs.AccountReward_MM10_Info);
			}
			Title.SetText(cachedReward.SenderName, cachedReward.SenderNameLanguageId);
			// All conditions use the same subtitle string and differ only in the last argument
			// passed.
			Subtitle.SetText(Localization.IDs.AccountReward_Platform_Subtitle, 0, 3);
			break;

		case AccountRewardConditions.LinkedGoogle:
			Title.SetText(cachedReward.SenderName, cachedReward.SenderNameLanguageId);
			Subtitle.SetText(Localization.IDs.AccountReward_Platform_Subtitle, 0, 5);
			RewardBanner.gameObject.SetActive(false);
			RewardIcon.gameObject.SetActive(true);
			RewardInfo.SetText("^1");
			break;

		case AccountRewardConditions.LinkedFacebook:
			Title.SetText(cachedReward.SenderName, cachedReward.SenderNameLanguageId);
			Subtitle.SetText(Localization.IDs.AccountReward_Platform_Subtitle, 0, 7);
			RewardBanner.gameObject.SetActive(false);
			RewardIcon.gameObject.SetActive(true);
			RewardInfo.SetText("^1");
			break;

		case AccountRewardConditions.LinkedAmazon:
			Title.SetText(cachedReward.SenderName, cachedReward.SenderNameLanguageId);
			Subtitle.SetText(Localization.IDs.AccountReward_Platform_Subtitle, 0, 9);
			RewardBanner.gameObject.SetActive(false);
			RewardIcon.gameObject.SetActive(true);
			RewardInfo.SetText("^1");
			break;
		}

		DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
		// Content starts two screen heights up (2160 for a height of 1080) and slides to zero over
		// 0.3 s.
		Content.transform.localPosition = Vector3.up * Screen.height * 2.0f;

		StartCoroutine(OpenSequence());
	}

	IEnumerator OpenSequence()
	{
		isReady = false;

		LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);

		// The slide starts at 0.2 s, while the 0.25 s background fade is still running.
		yield return new WaitForSeconds(0.2f); 

		LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase( LeanTweenType.easeOutQuad); 

		yield return new WaitForSeconds(0.3f);
		
		isReady = true;
	}

	IEnumerator CloseSequence()
	{
		isReady = false;
		
		// On close, the content leaves downward to -2 screen heights, which is the opposite side
		// from where it entered.
		LeanTween.moveLocal(Content, Vector3.up * Screen.height * -2.0f, 0.3f).setEase( LeanTweenType.easeInQuad); 

		yield return new WaitForSeconds(0.2f); 
		
		LeanTween.alpha(Background.gameObject, 0.0f, 0.25f);
		
		yield return new WaitForSeconds(0.3f);
		
		// Mark DBM isReady = true
		DraftBattleMenu.isReady = true;

		Close();
	}

	public void OnClaimTapped()
	{
		if (!isReady)
			return;

		GameOperations.RedeemAccountReward (cachedReward.RewardID);
		StartCoroutine (CloseSequence ());
	}
}
