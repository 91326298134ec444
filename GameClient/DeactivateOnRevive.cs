/*
 * Hides a configured list of objects when one particular character is reanimated; nothing here
 * shows them again. Init subscribes to the battle manager's reanimation event and OnDestroy
 * unsubscribes; a null source subscribes nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeactivateOnRevive : MonoBehaviour 
{
	[HideInInspector]
	public CharacterManager Source;
	[HideInInspector]
	private BattleManager bm;

	public List<GameObject> ObjectsToDeactivate = new List<GameObject>();

	public void Init(CharacterManager _Source)
	{
		if (_Source == null)
		{
			DisplayUtils.LogError("Null CharacterManager passed in, returning");
			return;
		}
		bm = BattleManager.Instance;
		Source = _Source;
		bm.OnCharacterReanimated += new BattleManager.GlobalAction(this.OnCharacterReanimated);
	}

	public void OnCharacterReanimated(CharacterManager _Source)
	{
		// Reanimation events for other characters are ignored.
		if (Source != _Source) return;

		foreach (GameObject go in ObjectsToDeactivate)
		{
			if (go != null)
			{
				Debug.Log("Go [" + go.transform.name + "]");
				go.SetActive(false);
			}
		}

	}

	public void OnDestroy()
	{
		if (bm == null) return;

		bm.OnCharacterReanimated -= new BattleManager.GlobalAction(this.OnCharacterReanimated);
	}
}
