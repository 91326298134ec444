/*
 * Plays the treasure-chest reveal and pays out its contents. The static Show methods store the
 * chest and options in static fields and then open the menu by name. Awake reads those fields to
 * set up the labels and starts Begin, which fades in the backdrop, spawns the chest prefab for the
 * chest type, plays its drop and finally sets progress to Dropped. A tap then starts OpenSequence,
 * which shows one popup per non-zero reward and waits each time for the popup to call
 * NextSequence. Unless the chest is fake, it credits the account as each popup appears, then
 * shrinks the chest, runs the completion callback and closes.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

public class ModalChest : UI_Menu
{
	public LocalizedText Title;
	public LocalizedText Subject;
	public UnityEngine.UI.Image Burst;
	public UnityEngine.UI.Image Modal;
	public UnityEngine.UI.RawImage ChestRenderer;
	public GameObject TapToOpen;
	public GameObject WalletBar;

	/// <summary>
	/// Awake sets this to the newest instance. Show destroys any instance still alive before
	/// opening a new one, and Hide closes it.
	/// </summary>
	public static ModalChest ActiveInstance = null;

	/// <summary>
	/// Only OnTap reads this state, so it decides whether a tap opens the chest, is ignored, or
	/// finishes the menu.
	/// </summary>
	private enum Progressions
	{
		Init,
		Dropped,
		Opened,
		Completed
	}
	
	private Progressions progress = Progressions.Init;
	
	private GameObject chestObject = null;
	private Transform chestTransform = null;

	/// <summary>
	/// This is passed to every reward popup as its position offset. Each chest type sets its own
	/// value, except Crate, which keeps (0, 0, 0).
	/// </summary>
	private Vector3 chestOffset = new Vector3(0.0f, 0.0f, 0.0f);
	/// <summary>
	/// The statics carry data from Show to the instance created afterwards, and they keep their
	/// values between chests.
	/// </summary>
	private static TreasureChest chest = null;

	/// <summary>
	/// Only the daily-gift overload of Show writes this. Awake reads it only for Gift chests.
	/// </summary>
	private static string chestSource;

	private static int chestSourceLanguageId;

	// Used as a callback once the sequence is completely finished
	private static Action cachedCompletionCallback = null;
	
	/// <summary>
	/// When true, the chest is drawn into ChestRenderer over a dimmed backdrop, with titles. When
	/// false, it is placed in the 3D scene, the camera shakes for the heavier chests, and the
	/// wallet bar is hidden.
	/// </summary>
	private static bool isModalChest = true;

	/// <summary>
	/// A fake chest shows every popup but changes no Account balance, and it also hides the wallet
	/// bar.
	/// </summary>
	private static bool isFakeChest = false;

	/// <summary>
	/// OpenSequence clears this before each popup and polls it each frame. NextSequence, passed to
	/// the popup as its completion callback, sets it again.
	/// </summary>
	private bool sequenceReady = false;
	
	/// <summary>
	/// A null chest or a ChestTypes.None chest shows nothing: the callback runs at once and any
	/// active instance is left alone. If asModal is omitted, it defaults to non-modal.
	/// </summary>
	public static void Show(TreasureChest theChest, bool asModal = false, Action completionCallback = null, bool isFake = false)
	{
		if (theChest == null || theChest.ChestType == ChestTypes.None) {
			if (completionCallback != null)
				completionCallback ();
			return;
		}

		if (ActiveInstance != null) {
			GameObject.Destroy( ActiveInstance.gameObject );
		}
		
		isModalChest = asModal;
		isFakeChest = isFake;
		
		cachedCompletionCallback = completionCallback;

		chest = theChest;

		Display( "ModalChest", false );
	}

	/// <summary>
	/// Daily gifts are always modal, never fake and have no completion callback. The sender name
	/// becomes the title through chestSource.
	/// </summary>
	public static void Show(RedeemedDailyGiftItem dailyGift)
	{
		if (ActiveInstance != null) {
			GameObject.Destroy( ActiveInstance.gameObject );
		}

		isModalChest = true;
		isFakeChest = false;

		cachedCompletionCallback = null;
		
		chest = dailyGift.Chest;

		chestSource = dailyGift.GiftItem.SenderName;

		chestSourceLanguageId = dailyGift.GiftItem.SenderNameLanguageId;
		
		Display( "ModalChest", false );
	}
	
	public static void Hide()
	{
		if (ActiveInstance == null)
			return;
		ActiveInstance.Close();
	}
	
	/// <summary>
	/// Every element starts fully transparent so that Begin can fade each one in on its own
	/// schedule.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		ActiveInstance = this;
		progress = Progressions.Init;
		
		Title.alpha = 0.0f;
		Subject.alpha = 0.0f;
		DisplayUtils.SetAlpha(Burst, 0.0f);
		DisplayUtils.SetAlpha(Modal, 0.0f);
		DisplayUtils.SetUIObjectOpacity(TapToOpen, 0.0f);
		TapToOpen.SetActive(false);
		DisplayUtils.SetAlpha(ChestRenderer, 0.0f);
		
		// For Gift chests the title is the sender's name in its own language. Other types use a
		// generic received label with the chest's display name.
		if (chest.ChestType == ChestTypes.Gift) {
			Title.SetText(chestSource, chestSourceLanguageId);
			Subject.SetText(4978);
		} else {
			Title.SetText(Localization.IDs.TreasureChest_Label_Received);
			Subject.SetText(chest.GetDisplayNameId() );
		}


		// The wallet bar stays visible only for a real modal chest.
		if (!isModalChest || isFakeChest) {
			WalletBar.SetActive (false);
		}
		
		StartCoroutine( Begin() );
	}

	/// <summary>
	/// The chest prefab is created with no parent, so destroying the menu would not remove it. It
	/// has to be destroyed here.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if (chestObject != null)
			GameObject.Destroy(chestObject);
	}

	/// <summary>
	/// Waits shakeDelay, then shakes bChest, which may be the main camera itself. While the shake
	/// runs, the camera's DragRecognizer and PinchRecognizer are disabled, and they are turned back
	/// on after shakeDuration. For example, with a delay of 0.82 and a duration of 0.4, they are
	/// off from 0.82 s to 1.22 s after the coroutine starts.
	/// </summary>
	IEnumerator BossChestShake(GameObject bChest, float shakeAmount, float shakeDelay, float shakeDuration)
	{
		yield return new WaitForSeconds (shakeDelay);

		if (Camera.main != null && Camera.main.gameObject != null) {
			DragRecognizer dr = Camera.main.gameObject.GetComponent<DragRecognizer> ();
			PinchRecognizer pr = Camera.main.gameObject.GetComponent<PinchRecognizer> ();

			if (dr != null)
				dr.enabled = false;

			if (pr != null)
				pr.enabled = false;
		
			LeanTween.shakePosition (bChest, shakeAmount, shakeDuration, false);
			yield return new WaitForSeconds (shakeDuration);

			if (dr != null)
				dr.enabled = true;
			if (pr != null)
				pr.enabled = true;
		} else {
			LeanTween.shakePosition (bChest, shakeAmount, shakeDuration, false);
			yield return new WaitForSeconds (shakeDuration);
		}
	}
	
	/// <summary>
	/// Timeline: 0.1 s for the backdrop, then the drop, 0.1 s, 0.5 s of titles (modal only), 1.0 s,
	/// one frame, and then the tap prompt. That is about 1.7 s modal and 1.2 s non-modal. Taps
	/// during this time are ignored because progress is still Init.
	/// </summary>
	IEnumerator Begin()
	{
		// Fade in background
		if (isModalChest) {
			DisplayUtils.SetAlpha (Modal, 0.0f);
			LeanTween.alpha (Modal.gameObject, 0.75f, 0.2f).setEase (LeanTweenType.easeOutQuad);
		} else {
			DisplayUtils.SetAlpha (Modal, 0.0f);
		}
		yield return new WaitForSeconds (0.1f);

		// Display Chest
		switch (chest.ChestType) {
		case ChestTypes.BossChest:
			SoundManager.ExecuteSoundEvent (SoundManager.ChestDrop_Large);
			// Boss chests use the largest offsets (42 modal, 90 non-modal). In modal mode the
			// chest itself shakes for 0.6 s. In non-modal mode the camera shakes for 0.4 s.
			chestOffset = new Vector3 (0.0f, (isModalChest ? 42 : 90), 0.0f);
			chestObject = GameObject.Instantiate ((GameObject)Resources.Load ("UI/Prefabs/Assets/TreasureChest_Boss", typeof(GameObject))) as GameObject;
			DisplayUtils.AttachParticle ("Battle_ChestBoss_Impact", chestObject.transform, isModalChest);

			if (isModalChest) {
				StartCoroutine (BossChestShake (chestObject, 0.05f, 0.82f, 0.6f));
			} else {
				StartCoroutine (BossChestShake (Camera.main.gameObject, 0.05f, 0.82f, 0.4f));
			}

			break;

		// Crate plays no drop sound, sets no offset and does not shake.
		case ChestTypes.Crate:
			chestObject = GameObject.Instantiate ((GameObject)Resources.Load ("UI/Prefabs/Assets/TreasureChest_Crate", typeof(GameObject))) as GameObject;
			DisplayUtils.AttachParticle ("Battle_ChestLarge_Impact", chestObject.transform, isModalChest);
			break;
			
		case ChestTypes.LargeChest:
			SoundManager.ExecuteSoundEvent (SoundManager.ChestDrop_Large);
			chestOffset = new Vector3 (0.0f, (isModalChest ? 8 : 55), 0.0f);
			chestObject = GameObject.Instantiate ((GameObject)Resources.Load ("UI/Prefabs/Assets/TreasureChest_Large", typeof(GameObject))) as GameObject;
			DisplayUtils.AttachParticle ("Battle_ChestLarge_Impact", chestObject.transform, isModalChest);

			if (isModalChest) {
				StartCoroutine (BossChestShake (chestObject, 0.05f, 0.82f, 0.4f));
			} else {
				StartCoroutine (BossChestShake (Camera.main.gameObject, 0.05f, 0.82f, 0.4f));
			}
			break;
			
		case ChestTypes.LockedChest:
			SoundManager.ExecuteSoundEvent (SoundManager.ChestDrop_Large);
			chestOffset = new Vector3 (0.0f, (isModalChest ? 8 : 55), 0.0f);
			chestObject = GameObject.Instantiate ((GameObject)Resources.Load ("UI/Prefabs/Assets/TreasureChest_Locked", typeof(GameObject))) as GameObject;
			DisplayUtils.AttachParticle ("Battle_ChestLocked_Impact", chestObject.transform, isModalChest);
			if (isModalChest) {
				StartCoroutine (BossChestShake (chestObject, 0.05f, 0.82f, 0.4f));
			} else {
				StartCoroutine (BossChestShake (Camera.main.gameObject, 0.05f, 0.82f, 0.4f));
			}
			break;
			
		case ChestTypes.MediumChest:
			SoundManager.ExecuteSoundEvent (SoundManager.ChestDrop_Medium);
			chestOffset = new Vector3 (0.0f, (isModalChest ? -16 : 35), 0.0f);
			chestObject = GameObject.Instantiate ((GameObject)Resources.Load ("UI/Prefabs/Assets/TreasureChest_Medium", typeof(GameObject))) as GameObject;
			DisplayUtils.AttachParticle ("Battle_ChestMedium_Impact", chestObject.transform, isModalChest);
			// Medium chests shake only the camera, only in non-modal mode, and after a shorter
			// 0.52 s delay.
			if (!isModalChest) {
				StartCoroutine (BossChestShake (Camera.main.gameObject, 0.05f, 0.52f, 0.4f));
			}
			break;
			
		case ChestTypes.SmallChest:
			SoundManager.ExecuteSoundEvent (SoundManager.ChestDrop_Small);
			chestOffset = new Vector3 (0.0f, (isModalChest ? -36 : 20), 0.0f);
			chestObject = GameObject.Instantiate ((GameObject)Resources.Load ("UI/Prefabs/Assets/TreasureChest_Small", typeof(GameObject))) as GameObject;
			DisplayUtils.AttachParticle ("Battle_ChestSmall_Impact", chestObject.transform, isModalChest);
			break;
			
		case ChestTypes.Gift:
			SoundManager.ExecuteSoundEvent (SoundManager.ChestDrop_Small);
			chestOffset = new Vector3 (0.0f, (isModalChest ? -36 : 20), 0.0f);
			chestObject = GameObject.Instantiate ((GameObject)Resources.Load ("UI/Prefabs/Assets/TreasureChest_Gift", typeof(GameObject))) as GameObject;
			DisplayUtils.AttachParticle ("Battle_ChestSmall_Impact", chestObject.transform, isModalChest);
			break;
			
		// Jackpot reuses the medium prefab, drop sound, offsets and camera shake.
		case ChestTypes.Jackpot:
			SoundManager.ExecuteSoundEvent (SoundManager.ChestDrop_Medium);
			chestOffset = new Vector3 (0.0f, (isModalChest ? -16 : 35), 0.0f);
			chestObject = GameObject.Instantiate ((GameObject)Resources.Load ("UI/Prefabs/Assets/TreasureChest_Medium", typeof(GameObject))) as GameObject;
			DisplayUtils.AttachParticle ("Battle_ChestMedium_Impact", chestObject.transform, false);
			if (!isModalChest) {
				StartCoroutine (BossChestShake (Camera.main.gameObject, 0.05f, 0.52f, 0.4f));
			}
			break;
			
		// An unknown type leaves chestObject null, which the check below then logs.
		default:
			Debug.LogError("iChest.Begin : Unknown Chest Type [" + chest.ChestType.ToString() + "]");
			break;
		}
		
		if (chestObject == null) {
			Debug.LogError("iChest.Begin : Chest object is null.");
		} else {
			chestTransform = chestObject.transform;

			// In modal mode the chest is rendered into the RawImage at scale 3. In non-modal mode
			// it goes to local z -5.5 at scale 5 on the Default layer, with a blob shadow under
			// it.
			if (isModalChest) {
				ChestRenderer.Render3D (chestObject);
				DisplayUtils.SetAlpha (ChestRenderer, 1.0f);
				chestTransform.localScale = 3.0f * Vector3.one;
			} else {
				chestTransform.localEulerAngles = Vector3.zero;
				chestTransform.localPosition = new Vector3 (0.0f, 0.0f, -5.5f);
				chestTransform.localScale = 5.0f * Vector3.one;
				chestObject.layer = LayerMask.NameToLayer ("Default");
				DisplayUtils.SetLayerRecursively (chestTransform, "Default");
				BlobShadow.Create (chestTransform);
			}
			
			chestObject.name = "TreasureChest_" + chest.ChestType.ToString();

			// The prefab's Animation component must have clips named "drop" and "open".
			// OpenSequence plays "open".
			chestObject.GetComponent<Animation> ().Play ("drop");
		}

		// Burst
		if (isModalChest) {
			DisplayUtils.SetAlpha (Burst, 0.0f);
			LeanTween.alpha (Burst.gameObject, 0.25f, 0.5f).setEase (LeanTweenType.easeOutQuad);
		}else {
			DisplayUtils.SetAlpha (Burst, 0.0f);
		}
		
		yield return new WaitForSeconds (0.1f);
		
		if(isModalChest)
		{
			// Titles
			Title.alpha = 0.0f;
			LeanTween.alpha(Title.gameObject, 1.0f, 0.2f).setEase( LeanTweenType.easeOutQuad );
			Subject.alpha = 0.0f;
			LeanTween.alpha(Subject.gameObject, 1.0f, 0.3f).setEase( LeanTweenType.easeOutQuad );
			
			yield return new WaitForSeconds(0.5f);
		}
			
		yield return new WaitForSeconds(1.0f);
		
		// In non-modal mode the prompt is raised 266 units above its position in the prefab.
		if(isModalChest)
			TapToOpen.transform.localPosition = TapToOpen.transform.localPosition;
		else TapToOpen.transform.localPosition = TapToOpen.transform.localPosition + Vector3.up * 266.0f;

		TapToOpen.SetActive(true);
		
		yield return null;
		
		// The prompt fades from opacity 0 to 1 over 0.2 s.
		DisplayUtils.FadeUIObjectOpacity(TapToOpen, 0.0f, 1.0f, 0.2f );
		
		// Complete
		progress = Progressions.Dropped;
	}
	
	/// <summary>
	/// Progress becomes Opened at the start so that further taps are ignored while rewards play.
	/// </summary>
	IEnumerator OpenSequence()
	{
		TapToOpen.SetActive(false);
		
		progress =Progressions.Opened;
		
		SoundManager.ExecuteSoundEvent(SoundManager.ChestOpened);
		chestObject.GetComponent<Animation>().Play("open");
		
		switch(chest.ChestType)
		{
		case ChestTypes.BossChest:
			// Each open particle is placed 150 units back from the chest's local position.
			DisplayUtils.AttachParticle("Battle_ChestBoss_Open", chestTransform, isModalChest).transform.localPosition = chestTransform.localPosition + Vector3.back * 150.0f; 
			DisplayUtils.AttachParticle("Battle_ChestBoss_OpenFlash", chestTransform, isModalChest).transform.localPosition = chestTransform.localPosition + Vector3.back * 150.0f;
			break;
			
		case ChestTypes.Crate:
		case ChestTypes.LargeChest:
		case ChestTypes.LockedChest:
			DisplayUtils.AttachParticle("Battle_ChestLarge_Open", chestTransform, isModalChest).transform.localPosition = chestTransform.localPosition + Vector3.back * 150.0f; 
			break;
			
		case ChestTypes.MediumChest:
		case ChestTypes.Jackpot:
			DisplayUtils.AttachParticle("Battle_ChestMedium_Open", chestTransform, isModalChest).transform.localPosition = chestTransform.localPosition + Vector3.back * 150.0f; 
			break;
			
		case ChestTypes.SmallChest:
		case ChestTypes.Gift:
			DisplayUtils.AttachParticle("Battle_ChestSmall_Open", chestTransform, isModalChest).transform.localPosition = chestTransform.localPosition + Vector3.back * 150.0f; 
			break;
			
		default:
			Debug.LogError("iChest.Begin : Unknown Chest Type [" + chest.ChestType.ToString() + "]");
			break;
		}
		
		yield return new WaitForSeconds(0.3f);
		
		// Rewards come in a fixed order: gold, orbs, gems, tokens, item, battle boost, then the
		// five crate kinds. Zero amounts are skipped. The popup text is the currency glyph
		// followed by the amount; for 250 gold, the glyph then "250".
		if(chest.Gold > 0)
		{
			// The flag is cleared before the popup is shown so that a true value left from the
			// previous reward cannot skip this wait.
			sequenceReady = false;
			ModalTextPopup.Show(Localization.GetString(Localization.IDs.Loot_Reward), string.Format("{0}{1}", LogCharacters.Gold, chest.Gold), NextSequence, chestOffset, false);
			// The balance is credited when the popup opens, not when it is dismissed.
			if(!isFakeChest)
				Account.Gold += chest.Gold;
			while (!sequenceReady)
				yield return null;
		}

		if(chest.Orbs > 0)
		{
			sequenceReady = false;
			ModalTextPopup.Show(Localization.GetString(Localization.IDs.Loot_Reward), string.Format("{0}{1}", LogCharacters.Orb, chest.Orbs), NextSequence, chestOffset, false);
			if(!isFakeChest)
				Account.Orbs += chest.Orbs;
			while (!sequenceReady)
				yield return null;
		}

		if(chest.Gems > 0)
		{
			sequenceReady = false;
			ModalTextPopup.Show(Localization.GetString(Localization.IDs.Loot_Reward), string.Format("{0}{1}", LogCharacters.Gem, chest.Gems), NextSequence, chestOffset, false);
			if(!isFakeChest)
				Account.Gems += chest.Gems;
			while (!sequenceReady)
				yield return null;
		}

		if(chest.Tokens > 0)
		{
			sequenceReady = false;
			ModalTextPopup.Show(Localization.GetString(Localization.IDs.Loot_Reward), string.Format("{0}{1}", LogCharacters.Token, chest.Tokens), NextSequence, chestOffset, false);
			if(!isFakeChest)
				Account.Tokens += chest.Tokens;
			while (!sequenceReady)
				yield return null;
		}

		// The item is only shown here. No Account call is made for it.
		if(chest.Item > 0)
		{
			sequenceReady = false;
			ModalLootPopup.ShowItem(Localization.GetString(Localization.IDs.Loot_Reward), chest.Item, NextSequence, chestOffset, false);
			while (!sequenceReady)
				yield return null;
		}

		if (chest.BattleBoost > 0) {
			sequenceReady = false;
			ModalLootPopup.ShowBattleBoost(Localization.GetString(Localization.IDs.BattleBoost_Title), chest.BattleBoost, NextSequence, chestOffset, false);
			// The boost is added with a count of 1.
			if(!isFakeChest)
				Account.AddBattleBoost(chest.BattleBoost, 1);
			while (!sequenceReady)
				yield return null;
		}

		if (chest.ItemCrates > 0) {
			sequenceReady = false;
			// A count above 1 adds " ^N" to the label. Three crates give the crate label plus "
			// ^3", while one crate gives the label alone.
			ModalLootPopup.ShowReward (Localization.GetString (Localization.IDs.Loot_Reward), string.Format ("{0}{1}", Localization.GetString (Localization.IDs.Loot_Crate), (chest.ItemCrates > 1) ? string.Format (" ^{0}", chest.ItemCrates) : string.Empty), (int)BattleBoosts.ItemCrate, NextSequence, chestOffset, false);
			if (!isFakeChest)
				Account.account.StandardItemCrates += chest.ItemCrates;
			while (!sequenceReady)
				yield return null;
		}

		if (chest.PremiumItemCrates > 0) {
			sequenceReady = false;
			ModalLootPopup.ShowReward (Localization.GetString (Localization.IDs.Loot_Reward), string.Format ("{0}{1}", Localization.GetString (Localization.IDs.Loot_PremiumCrate), (chest.PremiumItemCrates > 1) ? string.Format (" ^{0}", chest.PremiumItemCrates) : string.Empty), (int)BattleBoosts.SuperItemCrate, NextSequence, chestOffset, false);
			if (!isFakeChest)
				Account.account.PremiumItemCrates += chest.PremiumItemCrates;
			while (!sequenceReady)
				yield return null;
		}
			
		if (chest.CharacterCrates > 0) {
			sequenceReady = false;
			ModalLootPopup.ShowReward (Localization.GetString (Localization.IDs.Loot_Reward), string.Format ("{0}{1}", Localization.GetString (Localization.IDs.Loot_CharacterCrate), (chest.CharacterCrates > 1) ? string.Format (" ^{0}", chest.CharacterCrates) : string.Empty), (int)BattleBoosts.CharacterCrate, NextSequence, chestOffset, false);
			if (!isFakeChest)
				Account.account.StandardCharacterCrates += chest.CharacterCrates;
			while (!sequenceReady)
				yield return null;
		}
			
		if (chest.PremiumCharacterCrates > 0) {
			sequenceReady = false;
			ModalLootPopup.ShowReward (Localization.GetString (Localization.IDs.Loot_Reward), string.Format ("{0}{1}", Localization.GetString (Localization.IDs.Loot_PremiumCharacterCrate), (chest.PremiumCharacterCrates > 1) ? string.Format (" ^{0}", chest.PremiumCharacterCrates) : string.Empty), (int)BattleBoosts.SuperCharacterCrate, NextSequence, chestOffset, false);
			if (!isFakeChest)
				Account.account.PremiumCharacterCrates += chest.PremiumCharacterCrates;
			while (!sequenceReady)
				yield return null;
		}
			
		if (chest.EliteCharacterCrates > 0) {
			sequenceReady = false;
			ModalLootPopup.ShowReward (Localization.GetString (Localization.IDs.Loot_Reward), string.Format ("{0}{1}", Localization.GetString (Localization.IDs.Loot_EliteCharacterCrate), (chest.EliteCharacterCrates > 1) ? string.Format (" ^{0}", chest.EliteCharacterCrates) : string.Empty), (int)BattleBoosts.EliteCharacterCrate, NextSequence, chestOffset, false);
			if (!isFakeChest)
				Account.account.EliteCharacterCrates += chest.EliteCharacterCrates;
			while (!sequenceReady)
				yield return null;
		}

		// Outro: vanish particle, 0.2 s, then the chest scales to 1% over 0.2 s, then the backdrop
		// fades over 0.4 s.
		DisplayUtils.AttachParticle("Battle_Chest_Vanish", chestTransform, isModalChest); 

		yield return new WaitForSeconds(0.2f); 

		LeanTween.scale(chestObject, chestTransform.localScale * 0.01f, 0.2f);

		yield return new WaitForSeconds(0.2f); 

		Modal.CrossFadeAlpha(0.0f, 0.4f, false);

		yield return new WaitForSeconds(0.4f); 
		
		// The completion callback runs before the chest is destroyed and the menu closes.
		if(cachedCompletionCallback != null)
			cachedCompletionCallback();
		
		if (chestObject != null)
			GameObject.Destroy(chestObject);

		Close();
	}
	
	/// <summary>
	/// Every reward popup calls this when it finishes, which releases the wait loop in
	/// OpenSequence.
	/// </summary>
	void NextSequence()
	{
		sequenceReady = true;
	}
	
	/// <summary>
	/// Only the Dropped state starts the opening. Init and Opened ignore taps, and Completed runs
	/// the callback and closes.
	/// </summary>
	public void OnTap() 
	{
		switch(progress)
		{
		case Progressions.Init:
			return;
			
		case Progressions.Dropped:
			StartCoroutine(OpenSequence()); 
			break;
			
		case Progressions.Opened:
			return;
			
		case Progressions.Completed:
			if(cachedCompletionCallback != null)
				cachedCompletionCallback();
			Close();
			break;
		}
	}
}
