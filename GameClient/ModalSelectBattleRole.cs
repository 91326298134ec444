/*
 * A modal where the player picks a team role (damage, tank or healer), with counts of the roles
 * other players have picked. Show caches the callback statically and displays the prefab. Awake
 * restores the last role from PlayerPrefs, draws the highlights and counts, subscribes to remote
 * player updates and starts the open tween. Confirm requires a role, while cancel resets to
 * UNSELECTED; both run CloseSequence, which passes selectedRole to the callback before closing.
 * OnDestroy writes selectedRole back to PlayerPrefs, so a cancel also clears the remembered role.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class ModalSelectBattleRole : UI_Menu
{
	public GameObject	Background;
	public GameObject	Content;
	public GameObject	Damage;
	public GameObject	Tank;
	public GameObject	Healer;
	public Image		ChooseButtonBackground;
	public Image		Starburst;

	public LocalizedText	Info;
	public LocalizedText	InfoTitle;

	public LocalizedText	Damagers;
	public LocalizedText	Healers;
	public LocalizedText	Tanks;

	private bool					isReady = false;
	private TeamRoles				selectedRole = TeamRoles.UNSELECTED;

	/// <summary>
	/// Set in Awake; Show returns early while it is non-null, so a second request is dropped and
	/// its callback never called.
	/// </summary>
	private static ModalSelectBattleRole					ActiveInstance;
	private	static Action<TeamRoles>						cachedCallbackHandler;

	public static void Show(Action<TeamRoles> callbackHandler)
	{
		if(ActiveInstance != null)
			return;

		cachedCallbackHandler = callbackHandler;

		UI_Menu.Display("ModalSelectBattleRole", false);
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

		ModalSelectBattleRole.ActiveInstance = this;

		BattleEvents.OnRemotePlayerDataUpdated += OnRemotePlayerDataUpdated;

		// The stored int is cast back to TeamRoles, mirroring the int cast used when saving in
		// OnDestroy.
		if (PlayerPrefs.HasKey("SBRLS"))
			this.selectedRole = (TeamRoles)PlayerPrefs.GetInt("SBRLS");

		this.UpdateRoles();
		this.UpdateRoleSelections();

		DisplayUtils.SetUIObjectOpacity(this.Background, 0.0f);
		this.Content.transform.localPosition = Vector3.up * Screen.height * 2;

		this.StartCoroutine(this.OpenSequence());
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		BattleEvents.OnRemotePlayerDataUpdated -= OnRemotePlayerDataUpdated;

		// This is saved on every destroy, including after a cancel, which stores UNSELECTED.
		PlayerPrefs.SetInt("SBRLS", (int)selectedRole);
	}
	
	private IEnumerator OpenSequence()
	{
		this.isReady = false;

		LeanTween.alpha(this.Background.gameObject, 0.85f, 0.25f);
		yield return new WaitForSeconds(0.2f);

		LeanTween.moveLocal(this.Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(0.3f);

		// isReady becomes true right after the dialogue is shown, not when it ends; the tutorial
		// is marked done only from the dialogue's callback.
		if(Account.ContextualTutorialHasCompleted(ContextualTutorials.CHOOSE_BATTLE_ROLE) == false)
		{
			this.Tutorial_FirstTime();
		}

		this.isReady = true;
	}

	private IEnumerator CloseSequence()
	{
		this.isReady = false;
		
		LeanTween.moveLocal(this.Content, Vector3.up * Screen.height * -2, 0.3f).setEase(LeanTweenType.easeInQuad);
		yield return new WaitForSeconds(0.2f);
		
		LeanTween.alpha(this.Background.gameObject, 0.0f, 0.25f);
		yield return new WaitForSeconds(0.3f);

		if(ModalSelectBattleRole.cachedCallbackHandler != null)
			ModalSelectBattleRole.cachedCallbackHandler(this.selectedRole);

		this.Close();
	}

	/// <summary>
	/// GetComponentsInChildren includes obj itself, so every transform is matched by name.
	/// "Container" gets a punch-scale, "Icon" is set to full white, "Counter" is left alone, and
	/// anything else is reset to scale 1.
	/// </summary>
	private void SetSelected(GameObject obj)
	{
		Transform[] childTransforms = obj.GetComponentsInChildren<Transform>();

		foreach(Transform t in childTransforms)
		{
			switch(t.name)
			{
			case "Container":
				LeanTween.punchScale(t.gameObject, 0.2f, 1.0f);
				break;
			case "Icon":
				(t.GetComponent<Image>() as Graphic).color = Color.white;
				break;
			case "Counter":
				break;
			default:
				t.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				break;
			}
		}
	}

	/// <summary>
	/// The icon is dimmed to 70% grey and other unnamed transforms shrink to 0.85 in x and y;
	/// "Container" and "Counter" are untouched.
	/// </summary>
	private void SetDeselected(GameObject obj)
	{
		Transform[] childTransforms = obj.GetComponentsInChildren<Transform>();
		
		foreach(Transform t in childTransforms)
		{
			switch(t.name)
			{
			case "Container":
				break;
			case "Icon":
				(t.GetComponent<Image>() as Graphic).color = new Color(0.7f, 0.7f, 0.7f);
				break;
			case "Counter":
				break;
			default:
				t.localScale = new Vector3(0.85f, 0.85f, 1.0f);
				break;
			}
		}
	}

	private void UpdateRoles()
	{
        // The confirm button uses the inactive sprite while no role is chosen, matching
        // OnConfirmTapped, which ignores UNSELECTED.
        ChooseButtonBackground.sprite = SpriteMap.GetSprite(selectedRole == TeamRoles.UNSELECTED ? "button_inactive" : "9slice_button");

		switch(this.selectedRole)
		{
		case TeamRoles.DAMAGE:
			this.SetSelected(this.Damage);
			this.SetDeselected(this.Tank);
			this.SetDeselected(this.Healer);

			this.Starburst.enabled = true;
			this.Starburst.rectTransform.anchoredPosition = this.Damage.GetComponent<RectTransform>().anchoredPosition;
            this.InfoTitle.SetText(Localization.CommonStrings.DamageDealer);

			this.Info.text.alignment = TextAnchor.MiddleLeft;
            this.Info.SetText(Localization.CommonStrings.DescDamageRole);
			break;
		case TeamRoles.HEALER:
			this.SetDeselected(this.Damage);
			this.SetDeselected(this.Tank);
			this.SetSelected(this.Healer);

			this.Starburst.enabled = true;
			this.Starburst.rectTransform.anchoredPosition = this.Healer.GetComponent<RectTransform>().anchoredPosition;
            this.InfoTitle.SetText(Localization.CommonStrings.HealerDealer);

			this.Info.text.alignment = TextAnchor.MiddleLeft;
            this.Info.SetText(Localization.CommonStrings.DescHealerRole);
			break;
		case TeamRoles.TANK:
			this.SetDeselected(this.Damage);
			this.SetSelected(this.Tank);
			this.SetDeselected(this.Healer);

			this.Starburst.enabled = true;
			this.Starburst.rectTransform.anchoredPosition = this.Tank.GetComponent<RectTransform>().anchoredPosition;
            this.InfoTitle.SetText(Localization.CommonStrings.TankDealer);

			this.Info.text.alignment = TextAnchor.MiddleLeft;
            this.Info.SetText(Localization.CommonStrings.DescTankRole);
			break;
		// With no role chosen, all three roles are drawn fully highlighted, the starburst is
		// hidden and the prompt is centred.
		case TeamRoles.UNSELECTED:
			this.SetSelected(this.Damage);
			this.SetSelected(this.Tank);
			this.SetSelected(this.Healer);

			this.Starburst.enabled = false;
            this.InfoTitle.SetText(Localization.CommonStrings.ChooseYourRole);

			this.Info.text.alignment = TextAnchor.MiddleCenter;
            this.Info.SetText(Localization.CommonStrings.TeamHasPreparedRole);
			break;
		}
	}

	private void UpdateRoleSelections()
	{
		Debug.Log("Updating Role Selections");

		// With no remote data the labels keep their previous text.
		if(BattleManager.RemoteAccountData == null)
			return;

		int	numTanks = 0;
		int	numHealers = 0;
		int	numDamage = 0;

		foreach(RemoteAccountStatusModel account in BattleManager.RemoteAccountData.Values)
		{
			if(account == null)
				continue;

			// The local account is excluded, so the counts show only teammates' choices; roles
			// other than the three, such as UNSELECTED, are not counted.
			if(account.AccountData.ID == Account.AccountID)
				continue;

			switch(account.AccountData.Team.Role)
			{
			case TeamRoles.TANK:
				++numTanks;
				break;
			case TeamRoles.HEALER:
				++numHealers;
				break;
			case TeamRoles.DAMAGE:
				++numDamage;
				break;
			}
		}

		// A zero count shows a single space so the label appears blank.
		this.Tanks.SetText(numTanks == 0 ? " " : numTanks.ToString());
		this.Healers.SetText(numHealers == 0 ? " " : numHealers.ToString());
		this.Damagers.SetText(numDamage == 0 ? " " : numDamage.ToString());
	}

	/// <summary>
	/// The payload is ignored; every update triggers a full recount.
	/// </summary>
	private void OnRemotePlayerDataUpdated(RemoteAccountStatusModel account)
	{
		this.UpdateRoleSelections();
	}

	//	Button Handlers

	public void OnTankTapped()
	{
		if(!this.isReady)
			return;

		// Tapping the current role again returns early, so the punch animation does not replay.
		if(this.selectedRole == TeamRoles.TANK)
			return;

		this.selectedRole = TeamRoles.TANK;
		this.UpdateRoles();
	}

	public void	OnHealerTapped()
	{
		if(!this.isReady)
			return;

		if(this.selectedRole == TeamRoles.HEALER)
			return;

		this.selectedRole = TeamRoles.HEALER;
		this.UpdateRoles();
	}

	public void	OnDamageTapped()
	{
		if(!this.isReady)
			return;

		if(this.selectedRole == TeamRoles.DAMAGE)
			return;

		this.selectedRole = TeamRoles.DAMAGE;
		this.UpdateRoles();
	}

	/// <summary>
	/// Tapping outside the role buttons clears the choice and shows the prompt again.
	/// </summary>
	public void OnModalTapped()
	{
		if(!this.isReady)
			return;

		this.selectedRole = TeamRoles.UNSELECTED;
		this.UpdateRoles();
	}

	public void	OnConfirmTapped()
	{
		if(!this.isReady)
			return;

		if(this.selectedRole == TeamRoles.UNSELECTED)
			return;

		this.StartCoroutine(this.CloseSequence());
	}

	public void	OnCancelTapped()
	{
		if(!this.isReady)
			return;

		// Cleared before closing, so the callback receives UNSELECTED.
		this.selectedRole = TeamRoles.UNSELECTED;
		this.StartCoroutine(this.CloseSequence());
	}

	private void Tutorial_FirstTime()
	{
		// Eight tutorial lines are shown in one dialogue; when it finishes, Tutorial_FirstTime_2
		// records the tutorial as completed.
		ModalCharacterDialogue.Show(new CharacterDialogue[] { new CharacterDialogue(DialogueCharacters.QuestBot, new string[] {
				Localization.GetString(Localization.CommonStrings.CRTutorial1),
				Localization.GetString(Localization.CommonStrings.CRTutorial2),
				Localization.GetString(Localization.CommonStrings.CRTutorial3),
				Localization.GetString(Localization.CommonStrings.CRTutorial4),
				Localization.GetString(Localization.CommonStrings.CRTutorial5),
				Localization.GetString(Localization.CommonStrings.CRTutorial6),
				Localization.GetString(Localization.CommonStrings.CRTutorial7),
				Localization.GetString(Localization.CommonStrings.CRTutorial8)}, Alignment.RIGHT) }, Tutorial_FirstTime_2, true);
	}

	private void Tutorial_FirstTime_2()
	{
		Account.ContextualTutorialCompleted(ContextualTutorials.CHOOSE_BATTLE_ROLE);
	}
}
