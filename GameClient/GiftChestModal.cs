/*
 * Presents a gift chest sent by another player, drops the chest model onto the screen, and on a
 * tap opens it and awards its contents one at a time. Show destroys any existing instance, stores
 * the gift and callback statically, and opens the screen. Init and Begin fade in the modal, drop
 * the chest, show the title and then the tap prompt. A tap then starts OpenSequence, which shows a
 * notice per reward and waits for each notice to call NextSequence. It then shrinks the chest,
 * runs the callback and removes the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class GiftChestModal : iManager
{
	public UILabel _Title;
	public UILabel _Subject;
	public UISprite _Burst;
	public UISlicedSprite _Modal;
	public GameObject _TapToOpen;
	
	public static GiftChestModal ActiveInstance;
	/// <summary>
	/// Static so Show can pass the gift to Init on the instance that DisplayUI creates.
	/// </summary>
	static RedeemedDailyGiftItem gift;
	TreasureChest chest;
	public GameObject WalletBar;

	public static System.Action cachedCompletionCallback;

    /// <summary>
    /// Progress gates taps: Init and Opened ignore them, so the chest cannot be opened before it
    /// has landed or opened twice.
    /// </summary>
    enum Progressions
    {
	    Init,
	    Dropped,
        Opened,
	    Completed
    }
    private Progressions progress = Progressions.Init;
	
	GameObject chestObj;
	/// <summary>
	/// OpenSequence sets this false before each notice and NextSequence sets it true, which pauses
	/// the coroutine until that notice is dismissed.
	/// </summary>
	private bool sequenceReady = false;
	
	Vector3 chestOffset = new Vector3(0,0,0);
	Vector3 chestScale = new Vector3(1,1,1);

	public static void Show(RedeemedDailyGiftItem dailyGift)
	{
		Show(dailyGift, (System.Action)null);
	}

	public static void Show(RedeemedDailyGiftItem dailyGift, System.Action completionCallback)
    {
        if (ActiveInstance != null) Destroy(ActiveInstance.gameObject);

        cachedCompletionCallback = completionCallback;
        gift = dailyGift;
        DisplayUI("GiftChestModal", -0.8f, false);
    }

    public override void Init()
    {
	    base.Init();
	    chest = gift.Chest;
		ActiveInstance = this;
		progress = Progressions.Init;
		
		_Modal.alpha = 0;
		_Title.alpha = 0;
		_Subject.alpha = 0;
		_Burst.alpha = 0;
		
		_TapToOpen.SetActive(false);

		// Only the text before the first '#' of the sender name is shown, so "Player#1234" becomes
		// "Player".
		_Title.text = gift.GiftItem.SenderName.Split('#')[0] + " sent you a";
		_Subject.text = "Gift Chest!";
		
	    StartCoroutine(Begin());
    }
	
	IEnumerator Begin()
	{
		TweenAlpha mta = TweenAlpha.Begin(_Modal.gameObject, 0.2f, 0.8f);
		mta.method = UITweener.Method.EaseOut;
		mta.from = 0;
		yield return new WaitForSeconds(0.1f);
		SoundManager.ExecuteSoundEvent("ChestDrop_Small");
		// The offset raises the chest by 70 and later moves the tap prompt by the same amount; the
		// scale of 200 sizes the model for the UI layer.
		chestOffset = new Vector3(0,70,0);
		chestScale = new Vector3(200,200,200);

		chestObj = (GameObject)Instantiate((GameObject)Resources.Load("UI/Prefabs/TreasureChest_Gift", typeof(GameObject)));

		DisplayUtils.LoadUIParticle("Menu_ChestSmall_Impact", chestObj.transform, Vector3.zero);
		
		// With the offset applied, the chest lands at (0, -190, -485) in local space.
		DropChest(this, chestObj, chest, new Vector3(0, -260, -485) + chestOffset, chestScale);
		
		TweenAlpha lta = TweenAlpha.Begin(_Burst.gameObject, 0.5f, 0.25f);
		lta.method = UITweener.Method.EaseOut;
		lta.from = 0;
		
		yield return new WaitForSeconds(0.1f);
		
		TweenAlpha tta = TweenAlpha.Begin(_Title.gameObject, 0.2f, 1f);
		tta.method = UITweener.Method.EaseOut;
		tta.from = 0;
		
		TweenAlpha sta = TweenAlpha.Begin(_Subject.gameObject, 0.3f, 1f);
		sta.method = UITweener.Method.EaseOut;
		sta.from = 0;
		
		yield return new WaitForSeconds(1);
		
		// The prompt is shifted by the same offset as the chest so the two stay aligned.
		_TapToOpen.transform.localPosition = _TapToOpen.transform.localPosition + chestOffset;
		_TapToOpen.SetActive(true);
		yield return null;
		DisplayUtils.FadeUIObjectOpacity(_TapToOpen, 0, 1, 0.2f);
		progress = Progressions.Dropped;
	}

    IEnumerator OpenSequence()
    {
	    DisplayUtils.LogWarning("Opening Chest which contains:" + chest.Orbs.ToString() + " Orbs");

		_TapToOpen.SetActive(false);
        progress = Progressions.Opened;
        
		SoundManager.ExecuteSoundEvent("ChestOpened");
		
		chestObj.animation.Play("open");
		DisplayUtils.LoadUIParticle("Menu_ChestSmall_Open", chestObj.transform, new Vector3(0, 0.8f, 1));
		
		yield return new WaitForSeconds(0.3f);
		
	    // Rewards are handled in a fixed order (gold, orbs, gems, item, battle boost), and zero
	    // amounts are skipped; each currency is added to Account right after its notice opens,
	    // before the player dismisses it.
	    if(chest.Gold > 0)
	    {
		    if(TutorialManager.InBattle) TutorialManager.Instance.Tally_Gold();
            sequenceReady = false;
            iNotice.Show("You found:", "" + DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold) + "" + chest.Gold, NextSequence, Vector3.zero);
		    Account.Gold += chest.Gold;
		    while(!sequenceReady)
		    {
			    yield return null;
		    }
	    }
	    if(chest.Orbs > 0)
	    {
		    if(TutorialManager.InBattle) TutorialManager.Instance.Tally_Orbs();
		    sequenceReady = false;
		    iNotice.Show("You found:", DisplayUtils.GetCurrencyIcon(CurrencyTypes.Orbs) + chest.Orbs, NextSequence, Vector3.zero);
		    Account.Orbs += chest.Orbs;
		    while(!sequenceReady)
		    {
			    yield return null;
		    }
	    }
	    if(chest.Gems > 0)
	    {
		    if(TutorialManager.InBattle) TutorialManager.Instance.Tally_Gems();
            sequenceReady = false;
            iNotice.Show("You found:", DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + chest.Gems, NextSequence, Vector3.zero);
            Account.Gems += chest.Gems; 
		    while(!sequenceReady)
		    {
			    yield return null;
		    }
	    }
	    if(chest.Item > 0)
	    {
		    if(TutorialManager.InBattle) TutorialManager.Instance.Tally_Crafting();
            sequenceReady = false;
            iMaterialAcquired.Show("You found:", chest.Item, NextSequence, Vector3.zero);
			// The item is not added to Account here; instead the workshop is told to preselect it
			// and scroll to it.
			WorkshopMenu.AutoScrollToTarget = true;
			WorkshopMenu.DefaultSelection = chest.Item;
			while(!sequenceReady)
		    {
			    yield return null;
		    }
	    }
		if(chest.BattleBoost > 0)
		{
			sequenceReady = false;
			iBattleBoostAcquired.Show("Found a Battle Boost!", chest.BattleBoost, NextSequence, Vector3.zero);
			Account.AddBattleBoost(chest.BattleBoost, 1);
			while(!sequenceReady)
			{
				yield return null;
			}
		}
		
		Transform _vanishFX = DisplayUtils.LoadUIParticle("Battle_Chest_Vanish", chestObj.transform, Vector3.zero);
		// The vanish effect is detached from the chest so it keeps playing after the chest is
		// destroyed.
		_vanishFX.parent = null;
		TweenScale.Begin(chestObj, 0.35f, chestObj.transform.localScale*0.01f);
		yield return new WaitForSeconds(0.15f);
		
		if(cachedCompletionCallback != null) cachedCompletionCallback();
		if(chestObj != null) Destroy(chestObj);
		RemoveUI(_mID);
    }

	/// <summary>
	/// Drops a chest model into the screen, placed and sized to fit the UI layer.
	/// </summary>
	public static void DropChest(iManager screen, GameObject chestObj, TreasureChest chest, Vector3 position, Vector3 scale)
	{
		// A null chest is only logged; otherwise the model is reparented under the first transform
		// named "TreasureChest" in the screen's hierarchy, and if none is found it stays
		// unparented with these local values applied.
		if(chestObj == null)
		{
			DisplayUtils.LogError("iChest.Begin : Chest object is null.");
		}
		else
		{
			Transform chestTransform = chestObj.transform;
	        foreach (Transform trans in screen.GetComponentsInChildren<Transform>())
	        {
	            if (trans.name == "TreasureChest")
	            {
	                chestTransform.parent = trans;
	                break;
	            }
	        }
			// The model is turned 180 degrees about Y, then the caller's position and scale are
			// applied relative to the new parent.
			chestTransform.localEulerAngles = new Vector3(0, 180, 0);
			chestTransform.localPosition = position;
			chestTransform.localScale = scale;
			
			// The root and every child are moved to the UI layer, so the whole model shares one
			// layer before the drop animation plays.
			chestObj.layer = LayerMask.NameToLayer("UI");
			
			DisplayUtils.SetLayerRecursively(chestTransform, "UI");
			chestObj.name = "TreasureChest_" + chest.ChestType.ToString();
			
			chestObj.animation.Play("drop");
		}
	}

    void NextSequence()
    {
	    sequenceReady = true;
    }

    public override void ButtonPressed(iButton button)
    {
        switch(progress)
        {
            case Progressions.Init:
	            break;
	        case Progressions.Dropped:
		        StartCoroutine(OpenSequence());
	            break;
	        case Progressions.Opened:
	            break;
            case Progressions.Completed:
				if(cachedCompletionCallback != null) cachedCompletionCallback();
                RemoveUI(_mID);
	            break;
        }
    }
    
    public override void ButtonContextPressed(iButton button)
    {
	    ButtonPressed(button);
    }
	
	
}
