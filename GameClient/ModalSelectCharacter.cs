/*
 * Runs a modal that lets the player pick a character from a list passed to Show, which caches the
 * list and a callback in static fields before the menu is displayed so that Awake can read them.
 * Awake builds one node per character, deployable characters first, and selects the first node.
 * Selecting a node fills the detail panel and chooses among the Select, Train and Finish buttons.
 * Tapping the already selected deployable node, or pressing confirm, starts the close animation,
 * which ends by passing the confirmed character's data to the cached callback. Input handlers do
 * nothing until the open animation has set isReady.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalSelectCharacter : UI_Menu
{
	public GameObject Background;
	public GameObject Content;

	public LocalizedText Name;
	public LocalizedText Level;
	public LocalizedText Health;
	public LocalizedText Power;

	public LocalizedText TrainingCost;
	public LocalizedText FinishTrainingCost;

	public RawImage RaceIcon;

	public GameObject CharacterGrid;
	public GameObject CharacterTemplate;

	public GameObject AbilityGrid;
	public GameObject AbilityTemplate;

	public GameObject SelectButton;
	public GameObject TrainButton;
	public GameObject FinishButton;

	/// <summary>
	/// Set in Awake; Show declines to open a second modal while this is non-null.
	/// </summary>
	public static ModalSelectCharacter ActiveInstance;

	/// <summary>
	/// Node whose data fills the detail panel. Compared by reference to detect a second tap on the
	/// same node.
	/// </summary>
	GameObject SelectedCharacter;

	/// <summary>
	/// Static so that Show can store it before an instance exists. Called once at the end of
	/// CloseSequence, whether the modal was dismissed or confirmed.
	/// </summary>
	static System.Action<CharacterData> CachedCallbackHandler;
	static List<CharacterData> CachedCharacters;

	/// <summary>
	/// False while an open or close animation runs. Every public tap handler returns early until it
	/// is true.
	/// </summary>
	bool isReady;

	/// <summary>
	/// Guid of the confirmed character. It changes only in ConfirmSelection, and only when that
	/// character is still deployable.
	/// </summary>
	System.Guid confirmedSelection = System.Guid.Empty;

	//
	// Launch
	//
	public static void Show(List<CharacterData> characters, System.Action<CharacterData> callbackHandler)
	{
		// Shows an alert with localized string 5241 and stops here, so the menu is never built
		// from an empty list.
		if (characters == null || characters.Count == 0)
		{
			Debug.LogError("ModalSelectCharacter.Show : No characters to list.");
			ModalPushAlert.ShowAlert(Localization.GetString(5241), string.Empty, 0, string.Empty, 0, null);
			return;
		}

		if (ActiveInstance != null)
		{
			// Already active
			return;
		}

		// These must be cached before Display, because the new instance's Awake reads
		// CachedCharacters straight away.
		CachedCallbackHandler = callbackHandler;
		CachedCharacters = characters;

		UI_Menu.Display("ModalSelectCharacter", false);
	}

	public static void Hide()
	{
		if (ActiveInstance == null)
		{
			return;
		}

		ActiveInstance.Close();
	}

	//
	// Events
	//
	protected override void Awake ()
	{
		base.Awake ();

		// Registered before the build so that Show sees an active instance from this point on.
		ModalSelectCharacter.ActiveInstance = this;

		CharacterSelectionNode.OnCharacterTrainingCompleted += OnCharacterTrainingCompleted;

		SelectButton.SetActive(true);
		TrainButton.SetActive(false);
		FinishButton.SetActive(false);

		// The templates are only cloned. Hiding them keeps them out of the grids, and clones are
		// switched on one by one.
		CharacterTemplate.SetActive(false);
		AbilityTemplate.SetActive(false);

		RebuildCharacters();

		// Starts from a transparent background with the content two screen heights above, off
		// screen, so OpenSequence can animate both into view.
		DisplayUtils.SetUIObjectOpacity(Background, 0);
		Content.transform.localPosition = Vector3.up * (Screen.height * 2);

		StartCoroutine(OpenSequence());
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		CharacterSelectionNode.OnCharacterTrainingCompleted -= OnCharacterTrainingCompleted;
	}

	IEnumerator OpenSequence()
	{
		// Timeline: the background fades to 0.75 alpha over 0.25 s. At 0.1 s the content starts a
		// 0.3 s slide to the centre. Input opens at 0.35 s, just before the slide ends.
		isReady = false;

		LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);

		yield return new WaitForSeconds(0.1f);

		LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);

		yield return new WaitForSeconds(0.25f);

		isReady = true;
	}

	IEnumerator CloseSequence()
	{
		// Input is blocked at once so that no tap can start a second close. The content slides
		// down two screen heights over 0.3 s, the background fades from 0.2 s, and the callback
		// fires at 0.5 s.
		isReady = false;

		LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.30f).setEase(LeanTweenType.easeInQuad);

		yield return new WaitForSeconds(0.2f);

		LeanTween.alpha(Background.gameObject, 0.00f, 0.25f);

		yield return new WaitForSeconds(0.3f);

		if (CachedCallbackHandler != null)
		{
			CachedCallbackHandler(GetCharacterDataByGuid(confirmedSelection));
		}

		this.Close();
	}

	//
	// Helpers
	//
	void RebuildCharacters()
	{
		// Clears nodes left from an earlier build before new clones are added next to the
		// template.
		DestroyImmediateChildren(this.CharacterGrid, false);

		// -- Create Character Nodes
		GameObject firstActiveCharacter = null;

		List<CharacterData> sortedCharacters = GetSortedCharacters();
		for (int iCharacter = 0; iCharacter < sortedCharacters.Count; iCharacter++)
		{
			CharacterData characterData = sortedCharacters[iCharacter];

			Transform characterNode = CreateCharacterNode(characterData);

			// Because deployable characters are sorted first, this keeps a deployable node
			// whenever one exists, and the first training node otherwise.
			if (firstActiveCharacter == null)
				firstActiveCharacter = characterNode.gameObject;
		}

		// Select first active character
		if (firstActiveCharacter != null)
			CharacterSelected(firstActiveCharacter);
	}

	/// <summary>
	/// Returns a new list with deployable characters first and the rest after, each group ordered
	/// by Level from highest to lowest. For example, levels 5 and 9 deployable and 7 not deployable
	/// give 9, 5, 7.
	/// </summary>
	List<CharacterData> GetSortedCharacters()
	{
		// Partition list into sub-lists: Not Deployable (Grey), Deployable (Color)
		List<CharacterData> activeCharacters = new List<CharacterData>();
		List<CharacterData> trainingCharacters = new List<CharacterData>();

		CachedCharacters.ForEach((characterData) =>
		{
			if (characterData.IsDeployable)
			{
				activeCharacters.Add(characterData);
			}
			else
			{
				trainingCharacters.Add(characterData);
			}
		});

		// Sort each sub-list by charLevel desc
		activeCharacters.Sort((x, y) => y.Level.CompareTo(x.Level));
		trainingCharacters.Sort((x, y) => y.Level.CompareTo(x.Level));

		// Return resulting partitions as new single List
		List<CharacterData> sortedCharacterList = new List<CharacterData>();
		foreach(CharacterData charData in activeCharacters)
		{
			sortedCharacterList.Add(charData);
		}
		foreach(CharacterData charData in trainingCharacters)
		{
			sortedCharacterList.Add(charData);
		}
		return sortedCharacterList;
	}

	Transform CreateCharacterNode(CharacterData characterData)
	{
		GameObject newCharacterNode = GameObject.Instantiate(this.CharacterTemplate) as GameObject;
		newCharacterNode.SetActive(true);

		Transform newCharacterTransform = newCharacterNode.transform;
		Transform templateTransform = this.CharacterTemplate.transform;

		// Parenting the clone to the template's parent places it in the same grid at the
		// template's position and scale.
		newCharacterTransform.SetParent(templateTransform.parent);
		newCharacterTransform.localPosition = templateTransform.localPosition;
		newCharacterTransform.localScale = templateTransform.localScale;

		CharacterSelectionNode uiCharacterNode = newCharacterNode.GetComponent<CharacterSelectionNode>();
		uiCharacterNode.Set(characterData);
		// Selection reads the node's character by its guid, as the item nodes carry theirs.
		newCharacterNode.SetGuid(characterData.CharacterGuid);
		
		return newCharacterTransform;
	}

	/// <summary>
	/// Rebuilds the grid under AbilityTemplate's parent. It holds one node per ability, then one
	/// per equipped item whose ItemId is a key of GameMetadata.Items. Null entries and unknown ids
	/// are skipped.
	/// </summary>
	void RebuildAbilities(CharacterData character)
	{
		DestroyImmediateChildren(this.AbilityGrid, false);

		// -- Create Ability Nodes
		foreach (Ability ability in character.GetAbilities())
		{
			Transform abilityNode = CreateAbilityNode(ability);
		}

		if (character.EQuippedItems != null)
		{
			foreach (ItemData itemData in character.EQuippedItems)
			{
				if (itemData == null)
					continue;

				if (!GameMetadata.Items.ContainsKey(itemData.ItemId))
					continue;

				Transform itemNode = CreateItemNode(itemData);
			}
		}
	}

	Transform CreateAbilityNode(Ability ability)
	{
		GameObject newAbilityNode = GameObject.Instantiate(this.AbilityTemplate) as GameObject;
		newAbilityNode.SetActive(true);

		Transform newAbilityTransform = newAbilityNode.transform;
		Transform templateTransform = this.AbilityTemplate.transform;

		newAbilityTransform.SetParent(templateTransform.parent);
		newAbilityTransform.localPosition = templateTransform.localPosition;
		newAbilityTransform.localScale = templateTransform.localScale;

		newAbilityNode.SetId(ability.ID);
		newAbilityNode.SetSid("ability");

		// The icon and the jewel are the first RawImage and Image found under the clone. The jewel
		// is always hidden for abilities.
		RawImage abilityIcon = newAbilityNode.GetComponentInChildren<RawImage>();

		DisplayUtils.SetAbilityIcon(ability, abilityIcon);

		Image abilityTierJewel = newAbilityNode.GetComponentInChildren<Image>();
		abilityTierJewel.gameObject.SetActive(false);

		return newAbilityTransform;
	}

	Transform CreateItemNode(ItemData itemData)
	{
		// Items reuse the ability template, told apart from abilities by the "item" sid that
		// OnAbilityTapped switches on.
		GameObject newItemNode = GameObject.Instantiate(this.AbilityTemplate) as GameObject;
		newItemNode.SetActive(true);

		Transform newItemTransform = newItemNode.transform;
		Transform templateTransform = this.AbilityTemplate.transform;

		newItemTransform.SetParent(templateTransform.parent);
		newItemTransform.localPosition = templateTransform.localPosition;
		newItemTransform.localScale = templateTransform.localScale;
		
		newItemNode.SetGuid(itemData.ItemGuid);
		newItemNode.SetSid("item");

		RawImage itemIcon = newItemNode.GetComponentInChildren<RawImage>();
		
		DisplayUtils.SetItemIcon(itemData.ItemId, itemIcon);

		LocalizedText itemLevel = newItemNode.GetComponentInChildren<LocalizedText>();

		itemLevel.SetText(itemData.GetIconDisplayItemLevel());

		Image itemJewel = newItemNode.GetComponentInChildren<Image>();
		// The jewel is shown only when the displayed item level string is not empty.
		itemJewel.gameObject.SetActive(itemData.GetIconDisplayItemLevel().Length > 0);
		
		return newItemTransform;
	}

	/// <summary>
	/// Handles both a first tap and a repeat tap. A different node is marked as selected and the
	/// panel is filled. A tap on the current node confirms it if it is deployable and otherwise
	/// does nothing more.
	/// </summary>
	void CharacterSelected(GameObject node)
	{
		// Unmarks the previous node only when it differs, so a repeat tap leaves its highlight on.
		if (this.SelectedCharacter != null && this.SelectedCharacter != node)
		{
			CharacterSelectionNode uiCharacterNode = this.SelectedCharacter.GetComponent<CharacterSelectionNode>();
			uiCharacterNode.SetSelected(false);
		}

		CharacterSelectionNode uiInstance = node.GetComponent<CharacterSelectionNode>();
		uiInstance.SetSelected(true);

		CharacterData charData = GetCharacterDataByGuid(node.GetGuid());

		if (charData == null)
		{
			Debug.LogError(string.Format("Invalid Character Node Selected [{0}]", node.GetId()));
			return;
		}

		// Callers that need a refresh set SelectedCharacter to null first, so that this branch is
		// skipped and the panel is redrawn.
		if (this.SelectedCharacter == node)
		{
			// Re-selected current character

			if (charData.IsDeployable)
			{
				// Confirm selection and proceed
				ConfirmSelection();
			}

			return;
		}

		// Recorded before the evolution check. A node with no evolution still becomes the
		// selection, but the panel and buttons keep their previous contents.
		this.SelectedCharacter = node;

		if (charData.GetEvolution() == null)
		{
			Debug.LogError(string.Format("Invalid Evolution for Selected Node: Id [{0}] Evo [{1}]", node.GetId(), charData.Evolution));
			return;
		}

		this.Name.SetText(charData.GetName());
		// Levels up to 100 show the number. Higher levels show localized string 253.
		this.Level.SetText(charData.Level <= 100
		                   ? charData.Level.ToString()
		                   : Localization.GetString(253));
		this.Health.SetText(Mathf.FloorToInt(charData.GetHealth()).ToString());
		this.Power.SetText(Mathf.FloorToInt(charData.GetPower()).ToString());

		DisplayUtils.SetCharacterRaceIcon(charData.CharacterId, this.RaceIcon);
		
		RebuildAbilities(charData);

		if (!charData.IsDeployable)
		{
			// Check if still training
			if (charData.CompletionTime == TorlaNex.MightAndMayhem.Client.Data.DataUtils.MaxValue)
			{
				SelectButton.SetActive(false);
				TrainButton.SetActive(true);
				FinishButton.SetActive(false);

				int trainColonyCost = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.LEVEL_UP_CHARACTER, charData.TrainingCurrencyCost);
				// An adjusted cost of zero or below is shown as "0". For example, an adjustment of
				// -5 displays "0".
				if (trainColonyCost > 0)
				{
					this.TrainingCost.SetText(trainColonyCost.ToString());
				}
				else
				{
					this.TrainingCost.SetText("0");
				}
			}
			else
			{
				SelectButton.SetActive(false);
				TrainButton.SetActive(false);
				FinishButton.SetActive(true);

				int finishTrainingCost = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.LEVEL_UP_CHARACTER_FINISH, charData.FinishTrainingCost);
				if (finishTrainingCost > 0)
				{
					this.FinishTrainingCost.SetText(finishTrainingCost.ToString());
				}
				else
				{
					this.FinishTrainingCost.SetText("0");
				}
			}
		}
		else
		{
			SelectButton.SetActive(true);
			TrainButton.SetActive(false);
			FinishButton.SetActive(false);
		}
	}

	/// <summary>
	/// Checks deployability again against the cached data before recording the guid. The close runs
	/// in every case, so an invalid confirm still closes the modal.
	/// </summary>
	void ConfirmSelection()
	{
		// Validate if selected character is still deployable
		if (this.SelectedCharacter != null)
		{
			CharacterData charData = GetCharacterDataByGuid(this.SelectedCharacter.GetGuid());
			if (charData != null && charData.IsDeployable)
			{
				SoundManager.ExecuteSoundEvent("SelectCharacter");
				confirmedSelection = SelectedCharacter.GetGuid();
			}
		}		

		StartCoroutine(CloseSequence());
	}

	void TrainSelectedCharacter()
	{
		if (this.SelectedCharacter == null)
			return;

		CharacterData charData = GetCharacterDataByGuid(this.SelectedCharacter.GetGuid());
		if (charData == null || charData.IsDeployable)
			return;

		// Stops if the account call reports failure, leaving the panel as it was.
		if (!Account.TrainFighter(charData.CharacterGuid))
			return;

		SoundManager.ExecuteSoundEvent("TrainCharacter");

		// Clearing the selection makes CharacterSelected treat the node as newly picked. That
		// redraws its buttons instead of entering the repeat-tap branch.
		GameObject UCharacter = this.SelectedCharacter;
		this.SelectedCharacter = null;

		CharacterSelected(UCharacter);
	}

	void FinishTrainingSelectedCharacter()
	{
		if (this.SelectedCharacter == null)
			return;

		CharacterData charData = GetCharacterDataByGuid(this.SelectedCharacter.GetGuid());
		if (charData == null || charData.IsDeployable || charData.CompletionTime == TorlaNex.MightAndMayhem.Client.Data.DataUtils.MaxValue)
			return;

		// Any refresh after this call comes from the training-completed handlers, not from this
		// method.
		Account.FinishTraining(charData.CharacterGuid, "Modal");
	}

	/// <summary>
	/// Linear scan of the cached list that returns the first character with a matching guid, or
	/// null if none matches.
	/// </summary>
	CharacterData GetCharacterDataByGuid(System.Guid uid)
	{
		foreach (CharacterData charData in CachedCharacters)
		{
			if (charData.CharacterGuid == uid)
				return charData;
		}
		return null;
	}

	//
	// Callbacks
	//
	void OnCharacterTrainingCompleted(CharacterSelectionNode node)
	{
		// Validate for Selected Node
		if (this.SelectedCharacter != node.gameObject)
			return;

		// Spawn completion particle
		DisplayUtils.LoadUIParticle("Char_Training_Menu", SelectedCharacter.transform, new Vector3(0, 0, -15));

		// Force Node Updates
		this.SelectedCharacter = null;			// Clear Selected Node
		CharacterSelected(node.gameObject);		// Re-Set Selection to trigger Update
	}
	
	/// <summary>
	/// Looks the guid up only to check that it belongs to this list. The refresh then redraws
	/// whatever node is currently selected, which may not be the completed character.
	/// </summary>
	void OnCharacterTrainingCompleted(System.Guid characterGuid)
	{
		CharacterData charData = GetCharacterDataByGuid(characterGuid);
		if (charData == null)
			return;

		SoundManager.ExecuteSoundEvent("FinishCharacter");

		GameObject cachedCharacter = SelectedCharacter;

		// Force Node Updates
		this.SelectedCharacter = null;			// Clear Selected Node
		CharacterSelected(cachedCharacter);		// Re-Set Selection to trigger Update
	}

	//
	// Buttons & Input
	//
	public void OnDismiss()
	{
		if (!isReady)
			return;

		StartCoroutine(CloseSequence());
	}

	public void OnCharacterTapped(GameObject node)
	{
		if (!isReady)
			return;

		CharacterSelected(node);
	}

	public void OnAbilityTapped(GameObject node)
	{
		if (!isReady)
			return;

		// The node's sid picks the tooltip. "ability" uses the node id and the selected
		// character's power, and "item" looks up the equipped item by the node's guid. Any other
		// sid is ignored.
		switch (node.GetSid()) 
		{
		case "ability" :
		{
			Tooltip.ShowAbilityTooltip(node.GetId(), GetCharacterDataByGuid(SelectedCharacter.GetGuid()).GetPower(), node.transform.position);
		} 
		break;
		case "item" :
		{
			Tooltip.ShowItemTooltip(GetCharacterDataByGuid(SelectedCharacter.GetGuid()).GetEquippedItemByGuid(node.GetGuid()), node.transform.position);
		}
		break;
		}
	}

	public void OnConfirmSelection()
	{
		if (!isReady)
			return;

		ConfirmSelection();
	}

	public void OnTrainTapped()
	{
		if (!isReady)
			return;

		TrainSelectedCharacter();
	}

	public void OnFinishTrainingTapped()
	{
		if (!isReady)
			return;

		FinishTrainingSelectedCharacter();
	}
}
