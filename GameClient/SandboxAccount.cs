/*
 * Fills one account row in the sandbox menu with labels, a bot marker, and flag and boost icons
 * from a BattleAccountModel. It also clones the hidden character template once for each non-null
 * team character. The account is cached so that the remove and edit handlers can pass it to
 * SandboxMenu.ActiveInstance.
 */
using UnityEngine;

using UnityEngine.UI;

using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class SandboxAccount : MonoBehaviour {
	
	public LocalizedText Name;
	public LocalizedText AIType;
	public LocalizedText MaxActive;
	public LocalizedText HordeCount;
	public Image IsBot;
	public RawImage FlagIcon;
	public RawImage BattleBoostIcon;
	public GameObject TeamCharacterTemplate;
	
	BattleAccountModel cachedAccount;
	
	public void Set(BattleAccountModel account) {
		cachedAccount = account;
		
		TeamCharacterTemplate.SetActive(false);
		
		Name.SetText(account.Name, account.NameLanguageId);
		AIType.SetText("AI Type: {0}", 0, account.AIType.ToString());
		MaxActive.SetText("Max Team Size: {0}", 0, account.Team.MaximumActiveCharacters);
		HordeCount.SetText("Horde Count: {0}", 0, account.Team.HordeCounter);
		
		IsBot.enabled = account.IsBot;
		
		DisplayUtils.SetBattleFlagIcon(account.BattleFlagID, FlagIcon);
		DisplayUtils.SetBattleBoostIcon(account.BattleBoostID, BattleBoostIcon);

		foreach(BattleCharacterModel c in cachedAccount.Team.Characters) {
			if(c == null) continue;
			
			CreateCharacterNode(c);
		}
	}

	public void RemovePlayer() {
		SandboxMenu.ActiveInstance.RemovePlayer(cachedAccount);
	}
	
	public void EditPlayer() {
		SandboxMenu.ActiveInstance.ShowAccountSettings(cachedAccount);
	}

	Transform CreateCharacterNode(BattleCharacterModel c) {
		GameObject obj = GameObject.Instantiate(TeamCharacterTemplate);
		obj.SetActive(true);
		
		Transform t = obj.transform;
		Transform tt = TeamCharacterTemplate.transform;
		
		t.SetParent(tt.parent);
		
		t.localPosition = tt.localPosition;
		t.localScale = tt.localScale;
		
		t.GetComponent<SandboxAccountTeamCharacter>().Set(c);

		// Each descendant of the clone, but not the clone itself, is scaled by team size. Teams of
		// 3 or fewer are left as they are, teams of 4 or 5 scale x and y by 0.55, and larger teams
		// by 0.35. Null slots count toward the size but get no node.
		foreach(Transform child in t.GetComponentsInChildren<Transform>()) {
			if(child == t) continue;

			if(cachedAccount.Team.Characters.Count <= 3) continue;

			if(cachedAccount.Team.Characters.Count <= 5) {
				child.localScale = new Vector3(child.localScale.x * 0.55f, child.localScale.y * 0.55f, child.localScale.z);
			}
			else {
				child.localScale = new Vector3(child.localScale.x * 0.35f, child.localScale.y * 0.35f, child.localScale.z);
			}
		}
		
		return t;
	}
	
}
