/*
 * Builds the visuals of a machine character made of several parts. Init spawns a separate base
 * prefab and finds its Active and Damaged children. It then shows either the intact or the damaged
 * set of every part, depending on whether the character is dead, and OnDestroy removes the spawned
 * base along with this component.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class WarMachineLoader : CharacterEffectLoader
{
	public GameObject engineActive;

	public GameObject engineDamaged;

	public GameObject forgeActive;

	public GameObject forgeDamaged;

	public GameObject deathRayActive;

	public GameObject deathRayDamaged;

	private GameObject baseObj;

	public GameObject baseActive;

	public GameObject baseDamaged;

	public override void Init(CharacterManager cm)
	{
		base.Init(cm);
		// The base is instantiated without a parent, so it is not destroyed with this object and
		// needs the cleanup in OnDestroy.
		baseObj = Instantiate(Resources.Load("Prefabs/WarMachine_Base", typeof(GameObject))) as GameObject;
		Transform[] componentsInChildren = baseObj.GetComponentsInChildren<Transform>();
		foreach (Transform transform in componentsInChildren)
		{
			// A descendant with a matching name overwrites any inspector value, and with several
			// matches the last one found wins.
			if (transform.name == "Active")
				baseActive = transform.gameObject;

			if (transform.name == "Damaged")
				baseDamaged = transform.gameObject;
		}
		// A dead character gets the damaged set through SetActive, while a living one gets the
		// intact set through SetDamaged.
		if (cm.CachedCharacter.IsDead)
		{
			SetActive();
		}
		else
		{
			SetDamaged();
		}
	}

	private void SetActive()
	{
		// Each piece is optional, and unassigned ones are skipped.
		if (engineActive != null)
			engineActive.SetActive(false);
		if (engineDamaged != null)
			engineDamaged.SetActive(true);
		if (forgeActive != null)
			forgeActive.SetActive(false);
		if (forgeDamaged != null)
			forgeDamaged.SetActive(true);
		if (deathRayActive != null)
			deathRayActive.SetActive(false);
		if (deathRayDamaged != null)
			deathRayDamaged.SetActive(true);
		if (baseActive != null)
			baseActive.SetActive(false);
		if (baseDamaged != null)
			baseDamaged.SetActive(true);
	}

	private void SetDamaged()
	{
		if (engineActive != null)
			engineActive.SetActive(true);
		if (engineDamaged != null)
			engineDamaged.SetActive(false);
		if (forgeActive != null)
			forgeActive.SetActive(true);
		if (forgeDamaged != null)
			forgeDamaged.SetActive(false);
		if (deathRayActive != null)
			deathRayActive.SetActive(true);
		if (deathRayDamaged != null)
			deathRayDamaged.SetActive(false);
		if (baseActive != null)
			baseActive.SetActive(true);
		if (baseDamaged != null)
			baseDamaged.SetActive(false);
	}

	private void OnDestroy()
	{
		if (baseObj != null)
			Destroy(baseObj);
	}
}
