/*
 * Switches two groups of effect objects once, at start: menu effects stay on only when no
 * BattleManager instance exists, and battle effects only when one does; null slots are skipped.
 */
using UnityEngine;

public class CharacterFXToggle : MonoBehaviour
{
	public GameObject[] MenuFX;

	public GameObject[] BattleFX;

	// Use this for initialization
	void Start()
	{
		if (MenuFX != null && MenuFX.Length > 0)
		{
			foreach (GameObject obj in MenuFX)
			{
				if (obj == null)
				{
					continue;
				}

				obj.SetActive(BattleManager.Instance == null);
			}
		}

		if (BattleFX != null && BattleFX.Length > 0)
		{
			foreach (GameObject obj in BattleFX)
			{
				if (obj == null)
				{
					continue;
				}

				obj.SetActive(BattleManager.Instance != null);
			}
		}
	}
}
