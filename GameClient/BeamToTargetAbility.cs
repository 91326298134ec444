/*
 * Turns the caster toward its first target and, each time an animation event calls Shoot, spawns a
 * beam per target and stretches it toward that target with iTween. Shoot reads the
 * CinematicAbility reference that the base Init or Activate stores, so one of them must run first.
 * When each tween ends, iTween sends PlayTargetEffect to this object with the effect index.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeamToTargetAbility : BaseAbility {

	// Use this for initialization
	public override void Init (CinematicAbility _CineAbilityRef)
	{
		base.Init (_CineAbilityRef); 
	}

	public override void Activate (CinematicAbility _CineAbilityRef)
    {
        base.Activate (_CineAbilityRef);

		List<GameObject> targets = CineAbilityRef.GetTargets ();
		if (targets.Count > 0) {
			// Only the first target is faced; with no targets the rotation is left unchanged.
			transform.LookAt (targets [0].transform);
		}
    }

	public void Shoot(int i)
	{
		// The index must fit ProjectileEffect: with two entries, i = 2 gives 3 > 2 and returns.
		if (CineAbilityRef == null || i+1 > CineAbilityRef.ProjectileEffect.Count) {
			return;
		}

		List<GameObject> targets = CineAbilityRef.GetTargets ();
		
		foreach(GameObject Target in targets)
		{
			if (CineAbilityRef.ProjectileEffect [i] != null && CineAbilityRef.ProjectileEffect [i].EffectToPlay != null)
			{
				GameObject beamInstance;

				if(CineAbilityRef.ProjectileEffect[i].SpawnBone != null)
				{
                    if(CineAbilityRef.ProjectileEffect[i].Parented)
                    {
                        beamInstance = (GameObject)Instantiate(CineAbilityRef.ProjectileEffect[i].EffectToPlay, CineAbilityRef.ProjectileEffect[i].SpawnBone.transform.position + CineAbilityRef.ProjectileEffect[i].Offset, transform.rotation);
                        beamInstance.transform.parent = CineAbilityRef.ProjectileEffect[i].SpawnBone.transform;
                    }
                    else
                    {
						beamInstance = (GameObject)Instantiate (CineAbilityRef.ProjectileEffect [i].EffectToPlay, CineAbilityRef.ProjectileEffect [i].SpawnBone.transform.position + CineAbilityRef.ProjectileEffect[i].Offset, transform.rotation);
                    }
				}
				else
				{
					// Without a spawn bone, the beam starts 1.5 units above the caster and Offset
					// is ignored.
					beamInstance = (GameObject)Instantiate (CineAbilityRef.ProjectileEffect [i].EffectToPlay, transform.position + new Vector3 (0, 1.5f, 0), transform.rotation);
				}

				// Distance runs from the caster, not the spawn point, to 1.5 units above the
				// target.
				Vector3 end = Target.transform.position + new Vector3 (0, 1.5f, 0);

				float distance = Vector3.Distance (transform.position, end);

				// Z scale grows linearly by 20 per unit of distance over Time; a distance of 3
				// adds 60.
				iTween.ScaleTo (beamInstance, iTween.Hash(
					"time", CineAbilityRef.ProjectileEffect [i].Time,
					"scale", beamInstance.transform.localScale + new Vector3(0f, 0f, distance * 20f), 
					"easetype", "linear", 
					"oncomplete", "PlayTargetEffect", 
					"oncompletetarget", this.gameObject,
					"oncompleteparams", i
				));

			}
		}

	}

	public override void Deactivate ()
	{
		base.Deactivate ();
	}

}
