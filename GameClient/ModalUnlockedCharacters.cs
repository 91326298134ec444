/*
 * Presents newly unlocked characters one at a time in a modal. Show copies the id list and
 * callback into statics, destroying any existing instance first, and displays the menu. Awake
 * starts UnlockCharacters, which fades the modal in and then, for the head of the list, loads the
 * model, fades in the texts and burst, triggers the "levelup" animation and waits for OnTapped.
 * After the tap it fades everything out, destroys the model and removes that id. Once the list is
 * empty it runs the callback and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.AppUtilities;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class ModalUnlockedCharacters : UI_Menu
{
	public LocalizedText Header;
	public LocalizedText CharacterName;
	public LocalizedText TapToContinue;

	public Image Burst;
	public Image Modal;
	public RawImage CharacterContainer;

	public static ModalUnlockedCharacters ActiveInstance;
	/// <summary>
	/// Static so the instance created by Display can read what Show stored; it is consumed from the
	/// front as each character is dismissed.
	/// </summary>
	private static List<int> unlockedCharacters;
	private static Action cachedCompletionCallback;
	private Transform ActiveCharacterModel;
	private bool isReady = false;

	#region - Public Methods -

	public static void Show(List<int> characters, Action completionCallback = null)
	{
		if (ActiveInstance != null)
		{
			Destroy(ActiveInstance.gameObject);
		}

		// ToList copies the list, so removing entries never changes the caller's list.
		unlockedCharacters = characters.ToList();
		cachedCompletionCallback = completionCallback;

		UI_Menu.Display("ModalUnlockedCharacters");
	}

	public static void Hide()
	{
		if (ActiveInstance == null) return;
		ActiveInstance.Close();
	}

	#endregion

	#region - UI_Menu Methods -

	protected override void Awake()
	{
		base.Awake();

		ActiveInstance = this;
		isReady = false;

		StartCoroutine(UnlockCharacters());
	}

	private IEnumerator UnlockCharacters()
	{
		DisplayUtils.SetAlpha(Burst, 0f);
		Header.alpha = 0f;
		CharacterName.alpha = 0f;
		TapToContinue.alpha = 0f;
		DisplayUtils.SetAlpha(this.CharacterContainer, 0f);

		yield return new WaitForSeconds(1f);

		DisplayUtils.SetAlpha(Modal, 0f);
		LeanTween.alpha(Modal.gameObject, 0.95f, 0.2f);

		while (unlockedCharacters.Count > 0)
		{
			Header.alpha = 0f;
			CharacterName.alpha = 0f;
			TapToContinue.alpha = 0f;

			yield return new WaitForSeconds(0.1f);

			Character character = GameMetadata.Characters[unlockedCharacters[0]];
			// The displayed name comes from the evolution at index 1 of the character's
			// Evolutions.
			Evolution evolution = character.Evolutions[1];

			CharacterName.SetText(evolution.NameId);

			ActiveCharacterModel = DisplayUtils.LoadUICharacter(this.CharacterContainer, character.CharacterID, 1, 1, 2f, false, "modal");

			DisplayUtils.SetAlpha(Burst, 0f);
			LeanTween.alpha(Burst.gameObject, 0.25f, 0.5f);
			LeanTween.alpha(CharacterContainer.gameObject, 1f, 0.5f);

			yield return new WaitForSeconds(0.1f);

			Header.alpha = 0f;
			LeanTween.alpha(Header.gameObject, 1f, 0.1f);
			CharacterName.alpha = 0f;
			LeanTween.alpha(CharacterName.gameObject, 1f, 0.2f);

			yield return new WaitForSeconds(0.6f);

			Animator Anim = ActiveCharacterModel.GetComponentInChildren<Animator>();
			if (Anim != null)
			{
				yield return null;
				Anim.SetTrigger("levelup");
			}

			yield return new WaitForSeconds(0.7f);

			TapToContinue.alpha = 0f;
			LeanTween.alpha(TapToContinue.gameObject, 1f, 0.1f);

			yield return new WaitForSeconds(0.2f);

			// Handshake with OnTapped: the coroutine sets the flag and spins one frame at a time
			// until a tap clears it.
			isReady = true;

			while (isReady)
			{
				yield return null;
			}

			LeanTween.alpha(Header.gameObject, 0f, 0.1f);
			LeanTween.alpha(CharacterName.gameObject, 0f, 0.2f);
			LeanTween.alpha(TapToContinue.gameObject, 0f, 0.1f);
			LeanTween.alpha(Burst.gameObject, 0f, 0.5f);
			LeanTween.alpha(CharacterContainer.gameObject, 0f, 0.3f);

			yield return new WaitForSeconds(0.3f);

			// The model is destroyed only after the 0.3 s fade has finished.
			if (ActiveCharacterModel != null)
			{
				Destroy(ActiveCharacterModel.gameObject);
			}

			unlockedCharacters.RemoveAt(0);
		}

		if (cachedCompletionCallback != null)
		{
			cachedCompletionCallback();
		}

		Close();
	}

	#endregion

	/// <summary>
	/// A tap before the flag is set only rewrites false and is otherwise ignored.
	/// </summary>
	public void OnTapped()
	{
		isReady = false;
	}
}
