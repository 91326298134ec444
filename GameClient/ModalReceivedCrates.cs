/*
 * Announces crates the player received. It adds the four crate counts to the account, builds one
 * icon per nonzero crate kind from a hidden template, then fades in a background and slides in the
 * content panel. Show stores the reward model and completion callback in static fields before
 * displaying the menu, and runs the callback at once when the rewards are null or empty. Close and
 * Open Now respond only once isReady is true, which happens when the open animation ends. The
 * close sequence clears the account's draft flags, runs the callback, then closes.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ModalReceivedCrates : UI_Menu
{	
	public GameObject Background;
	public GameObject Content;
	public GameObject RewardTemplate;
	
	private static CrateRewardModel cachedRewards = null;
	private static System.Action CompletionCallback = null;
	public static ModalReceivedCrates ActiveInstance = null;

	private bool isReady;
	
	////////////////////////////////////////
	
	public static void Show(CrateRewardModel rewards, System.Action completionCallback = null)
	{
		if(rewards == null || rewards.IsEmpty)
		{
			// no crates were given
			if(completionCallback != null)
				completionCallback();
			return;
		}
		// While an instance exists, further calls are dropped and their callback is not run.
		if(ActiveInstance != null)
			return;
		cachedRewards = rewards;
		CompletionCallback = completionCallback;
		Display("ModalReceivedCrates");
	}

	public static void Hide()
	{
		if(ActiveInstance == null)
			return;
		ActiveInstance.Close();
	}
	
	////////////////////////////////////////
	
	protected override void Awake ()
	{
		base.Awake ();
		ActiveInstance = this;

		// The template is hidden so that only clones appear. The content starts two screen heights
		// above centre so that OpenSequence can slide it down.
		RewardTemplate.SetActive(false);
		DisplayUtils.SetUIObjectOpacity(Background, 0);
		Content.transform.localPosition = Vector3.up * (Screen.height * 2);

		// Update crate count
		Account.account.StandardCharacterCrates += cachedRewards.StandardCharacterCrates;
		Account.account.PremiumCharacterCrates += cachedRewards.PremiumCharacterCrates;
		Account.account.StandardItemCrates += cachedRewards.StandardItemCrates;
		Account.account.PremiumItemCrates += cachedRewards.PremiumItemCrates;

		// Create reward nodes
		if(cachedRewards.StandardCharacterCrates > 0)
			AddRewardNode("charactercrate", cachedRewards.StandardCharacterCrates);
		if(cachedRewards.PremiumCharacterCrates > 0)
			AddRewardNode("premiumcharactercrate", cachedRewards.PremiumCharacterCrates);
		if(cachedRewards.StandardItemCrates > 0)
			AddRewardNode("craftingcrate", cachedRewards.StandardItemCrates);
		if(cachedRewards.PremiumItemCrates > 0)
			AddRewardNode("premiumcrate", cachedRewards.PremiumItemCrates);
		
		StartCoroutine(OpenSequence());
	}

	private void AddRewardNode(string type, int amount)
	{
		// Each clone takes the template's parent, local position and scale, and gets the sprite
		// mapped to its crate type key.
		var node									= (GameObject)Instantiate(RewardTemplate);
		node.SetActive(true);
		var nodeTransform							= node.GetComponent<RectTransform>();
		var templateTransform						= RewardTemplate.GetComponent<RectTransform>();
		nodeTransform.SetParent(templateTransform.parent);
		nodeTransform.localPosition					= templateTransform.localPosition;
		nodeTransform.localScale					= templateTransform.localScale;

		var sprite									= node.GetComponent<Image>();
		sprite.sprite								= SpriteMap.GetSprite(type);

		if(amount > 1)
		{
			// we have more than one, so we will show an amount above it
			node.GetComponentInChildren<LocalizedText>().SetText("^{0}", 0, amount);
		}
	}

	////////////////////////////////////////

	private IEnumerator OpenSequence()
	{
		// The background fades to 0.25 alpha over 0.75 s, and the content starts sliding 0.2 s in.
		// Input unlocks after about 0.5 s.
		isReady										= false;
		LeanTween.alpha(Background.gameObject, 0.25f, 0.75f);
		yield return new WaitForSeconds(0.2f);
		LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(0.3f);
		isReady										= true;
	}
	
	private IEnumerator CloseSequence()
	{
		// This mirrors opening: the content leaves two screen heights below centre, then the
		// background fades out.
		isReady										= false;
		LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInQuad);
		yield return new WaitForSeconds(0.2f);
		LeanTween.alpha(Background.gameObject, 0f, 0.25f);
		yield return new WaitForSeconds(0.3f);
		Account.DraftStarted						= false;
		Account.DraftCompleted						= false;
		// The callback runs after the exit animation and before Close.
		if(CompletionCallback != null)
			CompletionCallback();
		Close();
	}
	
	////////////////////////////////////////

	public void OnCloseTapped()
	{
		if(!isReady)
			return;
		StartCoroutine(CloseSequence());
    }

	public void OnOpenNowTapped()
	{
		if(!isReady)
			return;

		// if there are character crates, open those
		if(cachedRewards.PremiumCharacterCrates > 0 || cachedRewards.StandardCharacterCrates > 0)
		{
			BarracksMenu.DefaultToCrateSelection	= true;
			BarracksMenu.Show();
		}
		// otherwise open item crates
		else
		{
			// case where both standard and premium item crates are received, then premium takes precedence
			WorkshopMenu.DefaultCrateSelection		= cachedRewards.PremiumItemCrates > 0 ? ItemCrateTypes.Premium : ItemCrateTypes.Standard;
			WorkshopMenu.Show();
		}
	}
}
