/*
 * When the character's effects are initialised, hides all five weapon objects and shows exactly
 * one, picked by how many opponent team characters are already dead.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class DreadnaughtWeaponLoader : CharacterEffectLoader
{
	public GameObject Weapon1;

	public GameObject Weapon2;

	public GameObject Weapon3;

	public GameObject Weapon4;

	public GameObject Weapon5;

	public override void Init(CharacterManager cm)
	{
		base.Init(cm);
		Weapon1.SetActive(false);
		Weapon2.SetActive(false);
		Weapon3.SetActive(false);
		Weapon4.SetActive(false);
		Weapon5.SetActive(false);
		int deadOpponents = 0;
		if (BattleSystem.CurrentBattle != null && BattleSystem.CurrentBattle.BattleData != null)
		{
			BattleAccountModel opponentAccount = BattleSystem.CurrentBattle.BattleData.GetOpponentAccount();
			if (opponentAccount != null)
			{
				foreach (BattleCharacterModel characters in opponentAccount.Team.Characters)
				{
					if (characters.IsDead)
					{
						deadOpponents++;
					}
				}
			}
		}
		// Example: two dead opponents show Weapon3, while zero, or five or more, fall back to
		// Weapon1. Without battle data or an opponent account the count is 0.
		switch (deadOpponents)
		{
		case 1:
			Weapon2.SetActive(true);
			break;
		case 2:
			Weapon3.SetActive(true);
			break;
		case 3:
			Weapon4.SetActive(true);
			break;
		case 4:
			Weapon5.SetActive(true);
			break;
		default:
			Weapon1.SetActive(true);
			break;
		}
	}
}
