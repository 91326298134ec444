/*
 * Shows the evolution preview for one character as a modal. Show stores the character in a static
 * field and opens the modal. Init then parks the content above the screen, fills it through
 * SetupModal and starts OpenSequence to drop it in. SetupModal reads the next evolution from
 * metadata to fill the banners, cost, bonus text, up to three material slots with owned markers
 * and the changed ability, and shows the evolve button only at the required level. The next and
 * previous buttons cycle through the account's non-elite characters that still have a next
 * evolution, sliding the content out, refilling it and sliding it back. isReady blocks input
 * during every transition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using Data = TorlaNex.MightAndMayhem.Client.Data;

public class ModalCharacterEvolution : iManager {
	/// <summary>
	/// Static so Show can set it before the instance exists; the next and previous coroutines
	/// replace it while the modal stays open.
	/// </summary>
	static Data.CharacterData CurrentCharacter;

	public GameObject Background, Content1, Content2;
	public GameObject LastButton, NextButton;
	public UISprite Banner1, Banner2;
	public UILabel Name, GemCost;
	public UISprite Mat1_Owned, Mat2_Owned, Mat3_Owned;
	public UISprite Mat1_Icon, Mat2_Icon, Mat3_Icon;
	public UILabel AbilityName, AbilityDescription;
	public UISprite AbilityIcon;
	public UILabel Info1, Info2, PartsFound, BonusSummary, SelectedItemName;
	public iSelectableButton Mat1, Mat2, Mat3;
	public GameObject UpgradeButton;
	/// <summary>
	/// False during the opening, closing and switching animations; ButtonPressed ignores everything
	/// until it is true.
	/// </summary>
	bool isReady;

	public static void Show (Data.CharacterData c) {
		CurrentCharacter = c;
		DisplayUI("ModalCharacterEvolution", -1.6f, false);
	}
	public override void Init () {
		base.Init();

		DisplayUtils.SetUIObjectOpacity(Background, 0f);
		// Both panels start two screen heights up; OpenSequence tweens them down to zero.
		Content1.transform.localPosition = Vector3.up * (Screen.height * 2);
		Content2.transform.localPosition = Vector3.up * (Screen.height * 2);

		SetupModal();
		StartCoroutine(OpenSequence());
	}
	void SetupModal () {
		// With no character, the error is logged and the modal removes itself before reading any
		// metadata.
		if (CurrentCharacter == null) {
			DisplayUtils.LogError("ModalCharacterEvolution.Init : Character is null.");
			RemoveUI(_mID);
			return;
		}

		Character meta = CurrentCharacter.GetMetadata();
		Ability[] abilities = CurrentCharacter.GetAbilities();
		Evolution nextEvolution = meta.GetNextEvolution(CurrentCharacter.Evolution);

		DisplayUtils.SetCharacterBanner(CurrentCharacter.CharacterID, CurrentCharacter.Evolution, Banner1);
		// A next evolution numbered above 1 uses this character's banner art. Otherwise the banner
		// comes from meta.LinkedEliteID.
		if (nextEvolution.EvolutionNumber > 1) {
			DisplayUtils.SetCharacterBanner(CurrentCharacter.CharacterID, nextEvolution.EvolutionNumber, Banner2);
		} else {
			DisplayUtils.SetCharacterBanner(meta.LinkedEliteID, nextEvolution.EvolutionNumber, Banner2);
		}
		Name.text = nextEvolution.Name + "!";

		int cost = CurrentCharacter.GetNextEvolutionCost();
		// A zero cost shows "FREE"; any other cost shows the gem icon followed by the amount.
		if (cost == 0) {
			GemCost.text = "FREE";
		} else {
			GemCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.GEMS) + CurrentCharacter.GetNextEvolutionCost();	
		}

		// The bonus text depends on whether the character the evolution leads to is elite.
		if (GameMetadata.Characters[nextEvolution.CharacterID].IsElite) {
			BonusSummary.text = "+ Elite Status!\n+ Increased ⁰ and ² stats!\n+ Upgraded Ablility!";
		} else {
			BonusSummary.text = "+ Extra Equipment Slot!\n+ Increased ⁰ and ² stats!\n+ Upgraded Ablility!";
		}

		// Slot 1 starts selected, matching SelectedItemName, which is filled from material 1
		// below.
		Mat1.SetSelected(true);
		Mat2.SetSelected(false);
		Mat3.SetSelected(false);

		// A slot is shown only if the list reaches it and its ID is above 0; only owned items get
		// the marker and count as found. With mats [101, 0, 205] and only 101 owned, slots 1 and 3
		// show and the label reads "Items Found: 1/3", because the total is mats.Count, zero
		// entries included.
		List<int> mats = nextEvolution.EvolutionMats;
		int itemsFound = 0;
		if (mats.Count > 0 && mats[0] > 0) {
			Mat1_Icon.enabled = true;
			SelectedItemName.enabled = true;
			Item mat1 = GameMetadata.Items[mats[0]];
			// The button keeps the item ID so a press can look up its name in ButtonPressed.
			Mat1._ID = mat1.ID;
			SelectedItemName.text = mat1.Name;
			// The last argument is true when the item is not owned.
			DisplayUtils.SetItemIcon(mat1.ID, Mat1_Icon, !Account.OwnsItem(mat1.ID));
			if (Account.OwnsItem(mats[0])) {
				Mat1_Owned.enabled = true;
				itemsFound++;
			} else {
				Mat1_Owned.enabled = false;
			}
		} else {
			SelectedItemName.enabled = false;
			Mat1_Icon.enabled = false;
			Mat1_Owned.enabled = false;
		}
		if (mats.Count > 1 && mats[1] > 0) {
			Mat2_Icon.enabled = true;
			Item mat2 = GameMetadata.Items[mats[1]];
			Mat2._ID = mat2.ID;
			DisplayUtils.SetItemIcon(mat2.ID, Mat2_Icon, !Account.OwnsItem(mat2.ID));
			if (Account.OwnsItem(mats[1])) {
				Mat2_Owned.enabled = true;
				itemsFound++;
			} else {
				Mat2_Owned.enabled = false;
			}
		} else {
			Mat2_Icon.enabled = false;
			Mat2_Owned.enabled = false;
		}
		if (mats.Count > 2 && mats[2] > 0) {
			Mat3_Icon.enabled = true;
			Item mat3 = GameMetadata.Items[mats[2]];
			Mat3._ID = mat3.ID;
			DisplayUtils.SetItemIcon(mat3.ID, Mat3_Icon, !Account.OwnsItem(mat3.ID));
			if (Account.OwnsItem(mats[2])) {
				Mat3_Owned.enabled = true;
				itemsFound++;
			} else {
				Mat3_Owned.enabled = false;
			}
		} else {
			Mat3_Icon.enabled = false;
			Mat3_Owned.enabled = false;
		}
		PartsFound.text = "Items Found: " + itemsFound + "/" + mats.Count;

		// Shows the first ability whose name changes at the same index. The loop runs over the
		// current abilities only; if none change, the labels keep their earlier text.
		for (int i = 0; i < abilities.Length; i++) {
			if (abilities[i].Name != nextEvolution.Abilities[i].Name) {
				Ability a = nextEvolution.Abilities[i];
				AbilityName.text = a.Name;
				AbilityDescription.text = nextEvolution.Description;
				DisplayUtils.SetAbilityIcon(a, AbilityIcon);
				break;
			}
		}

		// Below the required level the evolve button is hidden. ButtonPressed checks the level
		// again before upgrading.
		if (CurrentCharacter.Level < nextEvolution.EvolutionLevel) {
			UpgradeButton.SetActive(false);
			Info1.text = "Level " + nextEvolution.EvolutionLevel + " Required to evolve.";
		} else {
			UpgradeButton.SetActive(true);
			Info1.text = "Evolve now or find all three Items!";
		}
	}
	IEnumerator OpenSequence () {
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);
		yield return new WaitForSeconds(0.2f);

		TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
		tpc1.to = Vector3.zero;
		tpc1.from = Vector3.up * (Screen.height * 2);

		TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
		tpc2.to = Vector3.zero;
		tpc2.from = Vector3.up * (Screen.height * 2);

		// Set as soon as the slide-in tweens start, not when they finish.
		isReady = true;
	}
	IEnumerator CloseSequence () {
		isReady = false;

		// Panels slide two screen heights down, the background fades, and the modal is removed
		// about 0.5 s later.
		TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
		tpc1.to = Vector3.up * (Screen.height * -2);
		tpc1.from = Vector3.zero;

		TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
		tpc2.to = Vector3.up * (Screen.height * -2);
		tpc2.from = Vector3.zero;

		yield return new WaitForSeconds(0.2f);

		TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
		yield return new WaitForSeconds(0.3f);

		RemoveUI(_mID);
	}
	IEnumerator GotoNextCharacter () {
		isReady = false;
		List<Data.CharacterData> options = Account.GetSortedCharacters();
		// Candidates are characters that still have a next evolution and are not elite, kept in
		// the account's sorted order.
		List<Data.CharacterData> sortedCharacters = options.Where(c => c.GetMetadata().GetNextEvolution(c.Evolution) != null && !c.IsElite()).ToList();

		// Takes the entry after the current one and wraps to the start. With 3 candidates and the
		// current one at index 2, 3 is past the end and becomes 0. If the current character is not
		// in the list, the index stays 0 and the first candidate is picked.
		int nextCharacter = 0;
		for (int i = 0; i < sortedCharacters.Count; i++) {
			if (sortedCharacters[i].CharacterID == CurrentCharacter.CharacterID) {
				nextCharacter = i + 1;
				break;
			}
		}
		if (nextCharacter > sortedCharacters.Count - 1) {
			nextCharacter = 0;
		}
		CurrentCharacter = sortedCharacters[nextCharacter];

		DisplayUtils.FadeUIObjectOpacity(LastButton, 0f, 0.1f);
		DisplayUtils.FadeUIObjectOpacity(NextButton, 0f, 0.1f);
		yield return new WaitForSeconds(0.1f);

		// Content slides out to the left; SetupModal refills it while it is off screen, and it
		// then slides back in from the right.
		TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
		tpc1.to = Vector3.left * (Screen.width * 2);
		tpc1.from = Vector3.zero;

		TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
		tpc2.to = Vector3.left * (Screen.width * 2);
		tpc2.from = Vector3.zero;

		yield return new WaitForSeconds(0.3f);
		// Keeps the barracks selection on the character now shown, if that menu is open.
		if (BarracksMenu.ActiveInstance != null) {
			BarracksMenu.ActiveInstance.RemoteSelectCharacterNode(CurrentCharacter.CharacterID);
		}
		SetupModal();

		tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
		tpc1.from = Vector3.right * (Screen.width * 2);
		tpc1.to = Vector3.zero;

		tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
		tpc2.from = Vector3.right * (Screen.width * 2);
		tpc2.to = Vector3.zero;

		yield return new WaitForSeconds(0.1f);
		DisplayUtils.FadeUIObjectOpacity(LastButton, 1f, 0.1f);
		DisplayUtils.FadeUIObjectOpacity(NextButton, 1f, 0.1f);

		isReady = true;
	}
	IEnumerator GotoPreviousCharacter () {
		isReady = false;
		List<Data.CharacterData> options = Account.GetSortedCharacters();
		List<Data.CharacterData> sortedCharacters = options.Where(c => c.GetMetadata().GetNextEvolution(c.Evolution) != null && !c.IsElite()).ToList();

		// Takes the entry before the current one and wraps to the end. Current at 0 gives -1,
		// which becomes Count - 1. A current character not in the list leaves 0, so the first
		// candidate is picked.
		int nextCharacter = 0;
		for (int i = 0; i < sortedCharacters.Count; i++) {
			if (sortedCharacters[i].CharacterID == CurrentCharacter.CharacterID) {
				nextCharacter = i - 1;
				break;
			}
		}
		if (nextCharacter < 0) {
			nextCharacter = sortedCharacters.Count - 1;
		}
		CurrentCharacter = sortedCharacters[nextCharacter];

		DisplayUtils.FadeUIObjectOpacity(LastButton, 0f, 0.1f);
		DisplayUtils.FadeUIObjectOpacity(NextButton, 0f, 0.1f);
		yield return new WaitForSeconds(0.1f);

		// Mirror of GotoNextCharacter: content slides out to the right and returns from the left.
		TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
		tpc1.to = Vector3.right * (Screen.width * 2);
		tpc1.from = Vector3.zero;

		TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
		tpc2.to = Vector3.right * (Screen.width * 2);
		tpc2.from = Vector3.zero;

		yield return new WaitForSeconds(0.3f);
		if (BarracksMenu.ActiveInstance != null) {
			BarracksMenu.ActiveInstance.RemoteSelectCharacterNode(CurrentCharacter.CharacterID);
		}
		SetupModal();

		tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
		tpc1.from = Vector3.left * (Screen.width * 2);
		tpc1.to = Vector3.zero;

		tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
		tpc2.from = Vector3.left * (Screen.width * 2);
		tpc2.to = Vector3.zero;

		yield return new WaitForSeconds(0.1f);
		DisplayUtils.FadeUIObjectOpacity(LastButton, 1f, 0.1f);
		DisplayUtils.FadeUIObjectOpacity(NextButton, 1f, 0.1f);

		isReady = true;
	}
	public override void ButtonPressed (iButton button) {
		if (!isReady) { return; }

		switch (button._TYPE) {
			case "evolve":
				// The modal closes only if the level check passes and Account.UpgradeCharacter
				// reports success; otherwise it stays open.
				if (CurrentCharacter != null && CurrentCharacter.Level >= CurrentCharacter.GetMetadata().GetNextEvolutionLevel(CurrentCharacter.Evolution) && Account.UpgradeCharacter(CurrentCharacter.CharacterID)) {
					SoundManager.ExecuteSoundEvent("OnPurchase");
					StartCoroutine(CloseSequence());
				}
				break;
			// Each material button selects its own slot and shows the name of the item whose ID
			// SetupModal stored on it.
			case "mat1":
				SoundManager.ExecuteSoundEvent("ModalMenuClick");
				Mat1.SetSelected(true);
				Mat2.SetSelected(false);
				Mat3.SetSelected(false);
				SelectedItemName.text = GameMetadata.Items[button._ID].Name;
				break;
			case "mat2":
				SoundManager.ExecuteSoundEvent("ModalMenuClick");
				Mat1.SetSelected(false);
				Mat2.SetSelected(true);
				Mat3.SetSelected(false);
				SelectedItemName.text = GameMetadata.Items[button._ID].Name;
				break;
			case "mat3":
				SoundManager.ExecuteSoundEvent("ModalMenuClick");
				Mat1.SetSelected(false);
				Mat2.SetSelected(false);
				Mat3.SetSelected(true);
				SelectedItemName.text = GameMetadata.Items[button._ID].Name;
				break;
			case "nextCharacter":
				SoundManager.ExecuteSoundEvent("ModalMenuClick");
				StartCoroutine(GotoNextCharacter());
				break;
			case "previousCharacter":
				SoundManager.ExecuteSoundEvent("ModalMenuClick");
				StartCoroutine(GotoPreviousCharacter());
				break;
			case "closeButton":
				SoundManager.ExecuteSoundEvent("ModalMenuClick");
				StartCoroutine(CloseSequence());
				break;
			// Closes the modal without the click sound.
			case "modal":
				StartCoroutine(CloseSequence());
				break;
		}
	}
	public override void ButtonContextPressed(iButton button) {
		ButtonPressed(button);
	}
}
