/*
 * Runs a game-mode menu that first plays a two-line character dialogue and ignores button presses
 * until that dialogue reports completion. The campaign button starts a mission and the arena
 * button queues for a match, each with the first character returned for ids 44, 50 and 27.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

using TorlaNex.Authentication.Client.Models;

public class ModalSelectGameMode : UI_Menu
{
	public static ModalSelectGameMode ActiveInstance;

	bool isReady;

	//
	// Launch
	//
	public static void Show()
	{
		// Only one instance is allowed. ActiveInstance is assigned in Awake.
		if (ActiveInstance != null)
		{
			// Already active
			return;
		}

		UI_Menu.Display("ModalSelectGameMode", false);
	}

	protected override void Awake ()
	{
		base.Awake ();

		ModalSelectGameMode.ActiveInstance = this;

		SoundManager.ExecuteSoundEvent("TallyMusicCompleted");

		// The last argument, OnDialogueCompleted, is the only place where isReady becomes true, so
		// the buttons stay inactive until the dialogue finishes.
		ModalCharacterDialogue.Show(
			new CharacterDialogue[]
			{
				new CharacterDialogue(DialogueCharacters.Sorcerer, new string[]{ Localization.GetString(5345) }, Alignment.LEFT),
				new CharacterDialogue(DialogueCharacters.Knight_Errant, new string[]{ Localization.GetString(5346) }, Alignment.RIGHT)
			},
			OnDialogueCompleted,
			true
			);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy();
	}

	void OnDialogueCompleted()
	{
		this.isReady = true;
	}

	//
	// Buttons
	//
	public void CampaignButtonPressed()
	{
		if (!this.isReady)
			return;
		// Cleared so that a second press cannot start another mission. The arena button does not
		// clear it, so it can queue more than once.
		this.isReady = false;

		SoundManager.ExecuteSoundEvent("ModalMenuClick");

		List<CharacterData> characterList = new List<CharacterData>();
		// Indexes the first result for each id. This throws if the account returns an empty list
		// for any of them.
		characterList.Add(Account.GetCharactersById(44)[0]);
		characterList.Add(Account.GetCharactersById(50)[0]);
		characterList.Add(Account.GetCharactersById(27)[0]);

		Account.StartMission(1, 1, 0, characterList);
	}

	public void ArenaButtonPressed()
	{
		if (!this.isReady)
			return;
		
		SoundManager.ExecuteSoundEvent("ModalMenuClick");

		List<System.Guid> characterGuids = new List<System.Guid>();
		characterGuids.Add(Account.GetCharactersById(44)[0].CharacterGuid);
		characterGuids.Add(Account.GetCharactersById(50)[0].CharacterGuid);
		characterGuids.Add(Account.GetCharactersById(27)[0].CharacterGuid);


		GameOperations.RequestEnqueueForMatch(characterGuids, -1);

		MultiplayerQueue.Show(BattleTypes.Arena, Localization.GetString(3635));
	}
}
