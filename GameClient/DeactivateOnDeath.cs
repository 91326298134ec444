/*
 * Hides a configured list of objects when one particular character is defeated, and shows them
 * again when it is reanimated. Init subscribes to the battle manager's events and OnDestroy
 * removes those subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeactivateOnDeath : MonoBehaviour
{
	public List<GameObject> ObjectsToDeactivate;

	[HideInInspector]
	public CharacterManager Source;
	[HideInInspector]
	private BattleManager bm;

	public void Init(CharacterManager _Source)
	{
		// A null source leaves bm unset, so nothing is subscribed and OnDestroy returns early.
		if (_Source == null)
		{
			DisplayUtils.LogError("Null CharacterManager passed in, returning");
			return;
		}
		bm = BattleManager.Instance;
		Source = _Source;
		bm.OnClientCharacterDefeated += new BattleManager.GlobalAction(this.OnClientCharacterDefeated);
		bm.OnCharacterReanimated += new BattleManager.GlobalAction(this.OnCharacterReanimated);
	}

	public void OnClientCharacterDefeated(CharacterManager _Source)
	{
		// Both events fire for every character, so only the one bound in Init acts.
		if (Source != _Source) return;

		foreach (GameObject go in ObjectsToDeactivate)
		{
			if (go != null)
			{
				go.SetActive(false);
			}
		}
	}

	public void OnCharacterReanimated(CharacterManager _Source)
	{
		if (Source != _Source) return;

		foreach (GameObject go in ObjectsToDeactivate)
		{
			if (go != null)
			{
				Debug.Log("Go [" + go.transform.name + "]");
				go.SetActive(true);
			}
		}
	}

	public void OnDestroy()
	{
		if (bm == null) return;

		bm.OnClientCharacterDefeated -= new BattleManager.GlobalAction(this.OnClientCharacterDefeated);
		bm.OnCharacterReanimated -= new BattleManager.GlobalAction(this.OnCharacterReanimated);
	}
}
