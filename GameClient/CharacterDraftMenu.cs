using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// The character picks of the elite tournament draft. The server's options are shown as 3-D
/// models; tapping one opens ModalConfirmDraftCharacter, whose "choose" calls back here. After each
/// pick the menu waits for the next options until the draft holds its character limit, then the
/// item draft follows.
/// </summary>
public class CharacterDraftMenu : iManager
{
	#region Variables
	public static CharacterDraftMenu ActiveInstance;

	public SelectDraftCharacter_TapController Character1;
	public SelectDraftCharacter_TapController Character2;
	public SelectDraftCharacter_TapController Character3;
	public UILabel PicksLabel;

	private SelectDraftCharacter_TapController[] slots;
	private List<CharacterData> loadQueue = new List<CharacterData>();
	private CharacterData loadingCharacter;
	private int loadingSlot;
	private bool loading;
	#endregion

	#region API Methods
	public static void Show()
	{
		if (ActiveInstance == null)
		{
			DisplayUI("CharacterDraftMenu");
		}
	}

	public override void Init()
	{
		base.Init();
		ActiveInstance = this;

		slots = new SelectDraftCharacter_TapController[] { Character1, Character2, Character3 };
		StartCoroutine(ShowOptions());
	}

	public override void OnClose()
	{
		base.OnClose();
		if (ActiveInstance == this) ActiveInstance = null;
	}

	/// <summary>
	/// Called by ModalConfirmDraftCharacter when the player chooses a character.
	/// </summary>
	public void OnCharacterSelected(int id)
	{
		SoundManager.ExecuteSoundEvent("OnCharacterSelected");

		// Clears the offered options, so ShowOptions waits for the server's next ones.
		Account.SubmitDraftCharacterSelection(id);

		if (Account.EquippedDraftCharacters.Count >= EliteTournament.DraftCharacterLimit)
		{
			ItemDraftMenu.Show();
			return;
		}

		StartCoroutine(ShowOptions());
	}
	#endregion

	#region Private Methods
	private IEnumerator ShowOptions()
	{
		SelectDraftCharacter_TapController.TapsEnabled = false;

		foreach (var slot in slots)
		{
			slot.Disable();
		}

		PicksLabel.text = string.Format("{0} / {1}", Account.EquippedDraftCharacters.Count + 1, EliteTournament.DraftCharacterLimit);

		// The options arrive from the server (DraftCharactersReceived), without an event.
		while (Account.CharacterDraftOptions.Count == 0)
		{
			yield return null;
		}

		loadQueue.Clear();
		foreach (int id in Account.CharacterDraftOptions)
		{
			if (loadQueue.Count >= slots.Length) break;
			loadQueue.Add(new CharacterData(id, Account.AdjustedDraftCharacterLevel, 1));
		}

		// One model loads at a time, since the load callback is shared.
		for (loadingSlot = 0; loadingSlot < loadQueue.Count; loadingSlot++)
		{
			loadingCharacter = loadQueue[loadingSlot];
			var metadata = loadingCharacter.GetMetadata();
			string prefab = AssetManager.GetBundleInfo(metadata.AssetBundleID).Filename.Replace(".selrolin", string.Empty).ToLower() +
				"e" + loadingCharacter.GetEvolution().PrefabID + "_" + loadingCharacter.ActiveSkinPackage + "_d";

			loading = true;
			AssetManager.LoadAsset(prefab, metadata.AssetBundleID, CharacterDraftMenu.OnCharacterModelLoaded);

			while (loading)
			{
				yield return null;
			}
		}

		SelectDraftCharacter_TapController.TapsEnabled = true;
	}

	/// <summary>
	/// Sends the loaded model to the live instance; it is dropped if the menu has closed.
	/// </summary>
	private static void OnCharacterModelLoaded(GameObject obj)
	{
		if (ActiveInstance != null)
		{
			ActiveInstance.OnCharacterModelLoaded_local(obj);
		}
	}

	private void OnCharacterModelLoaded_local(GameObject obj)
	{
		loading = false;

		if (obj == null)
		{
			DisplayUtils.LogError("CharacterDraftMenu.OnCharacterModelLoaded : Failed to load Character Id [" + loadingCharacter.CharacterID + "]");
			return;
		}

		slots[loadingSlot].Set(loadingCharacter, obj);
	}
	#endregion
}
