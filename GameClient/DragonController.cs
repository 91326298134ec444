/*
 * Waits until a battle has started, then listens for horde characters loading. When the one with
 * character ID 4150 loads while this object is active, it plays the exit animation under a
 * cinematic camera and then hides itself.
 */
using UnityEngine;
using System.Collections;

public class DragonController : MonoBehaviour {

	public Transform TargetTransform;

	// Use this for initialization
	IEnumerator Start ()
	{
		// Polls once per frame, so loads that happen before the battle starts are never seen.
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
	}

	void OnHordeCharacterLoaded (CharacterManager cm)
	{
		if (cm.CachedCharacter.CharacterID != 4150)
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
		GetComponent<Animation>().Play("castle_exit");
		// The camera follows TargetTransform and is unloaded after the 3.9 second wait, just
		// before this object is deactivated.
		BattleCamera cam = (BattleCamera)CinematicCamera.Create(TargetTransform, 15f, 1.20f);
		yield return new WaitForSeconds(3.90f);
		if (cam != null)
		{
			cam.Unload();
		}
		gameObject.SetActive(false);
	}
}
