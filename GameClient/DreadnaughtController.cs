/*
 * Shows one of five weapon objects on a battle prop, chosen by its Id, and removes the prop once
 * enough opponent characters have died. After the battle starts, Init counts dead opponents and
 * either hides the prop or picks a weapon. Later, each time a horde character with ID 3113 loads,
 * the same count decides whether this prop plays its exit.
 */
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class DreadnaughtController : MonoBehaviour {

	public int Id;

	public GameObject Weapon1;

	public GameObject Weapon2;

	public GameObject Weapon3;

	public GameObject Weapon4;

	public GameObject Weapon5;

	IEnumerator Start ()
	{
		while (BattleManager.Instance == null || BattleSystem.CurrentBattle == null || BattleSystem.CurrentBattle.BattleData == null || BattleSystem.CurrentBattle.BattleStarted == false)
		{
			yield return 0;
		}

		BattleEvents.OnHordeCharacterLoaded += OnHordeCharacterLoaded;
		Init();
	}

	void OnDestroy()
	{
		BattleEvents.OnHordeCharacterLoaded -= OnHordeCharacterLoaded;
	}
	
	public void Init()
	{
		// Counts dead characters on the opponent team; with no battle data or no opponent account
		// the count stays 0.
		int count = 0;
		if (BattleSystem.CurrentBattle != null && BattleSystem.CurrentBattle.BattleData != null)
		{
			BattleAccountModel opp = BattleSystem.CurrentBattle.BattleData.GetOpponentAccount();
			if (opp != null)
			{
				foreach(BattleCharacterModel cmm in opp.Team.Characters)
				{	
					if (cmm.IsDead == true)
					{
						count++;
					}
				}
			}
		}

		// Example: a prop with Id 2 is hidden at once when two opponents are dead, and with one
		// dead it stays and shows Weapon3. All five weapon fields must be assigned, since each is
		// switched off below without a null check.
		if (count >= Id)
		{
			gameObject.SetActive(false);
			return;
		}

		Weapon1.SetActive(false);
		Weapon2.SetActive(false);
		Weapon3.SetActive(false);
		Weapon4.SetActive(false);
		Weapon5.SetActive(false);
		// Id 1 to 4 maps to Weapon2 to Weapon5; Id 0 or anything above 4 falls back to Weapon1.
		switch (Id)
		{
			case 1: Weapon2.SetActive(true); break;
			case 2: Weapon3.SetActive(true); break;
			case 3: Weapon4.SetActive(true); break;
			case 4: Weapon5.SetActive(true); break;
			default: Weapon1.SetActive(true); break;
		}
	}

	void OnHordeCharacterLoaded (CharacterManager cm)
	{
		if (cm.CachedCharacter.CharacterID != 3113)
		{
			return;
		}

		int count = 0;
		if (BattleSystem.CurrentBattle != null && BattleSystem.CurrentBattle.BattleData != null)
		{
			BattleAccountModel opp = BattleSystem.CurrentBattle.BattleData.GetOpponentAccount();
			if (opp != null)
			{
				foreach(BattleCharacterModel cmm in opp.Team.Characters)
				{	
					if (cmm.IsDead == true)
					{
						count++;
					}
				}
			}
		}

		// Exits only when the dead count equals Id exactly; for example, Id 3 exits on a load seen
		// while three opponents are dead.
		if (count != Id)
		{
			return;
		}

		if (gameObject.activeInHierarchy == false)
		{
			return;
		}

		StartCoroutine(ExitRoutine());
	}

	IEnumerator ExitRoutine()
	{
		BattleManager.LoadFX("DreadnaughtIntro", gameObject, "b_Origin", string.Empty);
		GetComponent<Animation>().Play("exit");
		yield return new WaitForSeconds(3.0f);
		gameObject.SetActive(false);
	}
}
