/*
 * Once a battle has started, watches for character defeats. When the defeated character has ID
 * 3113 and no opponent team character is left alive, it plays the death animation and hides this
 * object three seconds later.
 */
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class HydraBodyController : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start ()
	{
		while (BattleManager.Instance == null || BattleSystem.CurrentBattle == null || BattleSystem.CurrentBattle.BattleData == null || BattleSystem.CurrentBattle.BattleStarted == false)
		{
			yield return 0;
		}

		BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
		Init();
	}

	void OnDestroy()
	{
		BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
	}
	
	public void Init()
	{
	}

	void OnCharacterDefeated (CharacterManager cm, BattleAbilityEffect source)
	{
		if (cm.CachedCharacter.CharacterID != 3113)
		{
			return;
		}

		// Counts opponents still alive; if battle data or the opponent account is missing, the
		// count stays 0, which also triggers the exit.
		int count = 0;
		if (BattleSystem.CurrentBattle != null && BattleSystem.CurrentBattle.BattleData != null)
		{
			BattleAccountModel opp = BattleSystem.CurrentBattle.BattleData.GetOpponentAccount();
			if (opp != null)
			{
				foreach(BattleCharacterModel cmm in opp.Team.Characters)
				{	
					if (cmm.IsDead == false)
					{
						count++;
					}
				}
			}
		}

		if (count > 0)
		{
			return;
		}

		StartCoroutine(ExitRoutine());
	}

	IEnumerator ExitRoutine()
	{
		GetComponent<Animation>().Play("death_01");
		yield return new WaitForSeconds(3.0f);
		gameObject.SetActive(false);
	}
}
