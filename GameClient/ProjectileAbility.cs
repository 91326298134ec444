/*
 * Activate turns the caster toward the first target. Shoot, given a space-separated string of
 * three integers, launches one pooled effect per target while the caster's ability animation
 * plays. Each effect is placed at a spawn bone or above the caster, then flown along an arc, moved
 * straight, or left in place. A coroutine per target waits the effect's Time before playing the
 * target's hit animation and the ability's target effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProjectileAbility : BaseAbility 
{
	public override void Init (CinematicAbility _CineAbilityRef)
	{
		base.Init(_CineAbilityRef);
	}

	public override void Activate(CinematicAbility _CineAbilityRef)
	{
		base.Activate(_CineAbilityRef);
		
		List<GameObject> targets = CineAbilityRef.GetTargets();

		if (targets.Count > 0)
		{
            transform.LookAt(targets[0].transform);
        }
        else
        {
            DisplayUtils.LogError("Could not find valid target for ability " + _CineAbilityRef.AbilityRef.AbilityRef.Name);
        }   
	}

	public void Shoot(string parameters)
	{
		// For example, "1 0 2" selects ProjectileEffect[1], the HitWeak animation and hit point 2.
		// A non-numeric part makes Convert.ToInt32 throw, and fewer than three parts index past
		// the array.
		string[] result = parameters.Split(' ');
		int index = System.Convert.ToInt32(result[0]);  // Effect Index
		int anim = System.Convert.ToInt32(result[1]);   // HitWeak (0), Hit (1), Death (2)
		int hit = System.Convert.ToInt32(result[2]);    // Hit point

		// index+1 > Count rejects any index at or past the end: with two effects, index 2 returns.
		if (CineAbilityRef == null || index+1 > CineAbilityRef.ProjectileEffect.Count)
			return;

		AnimatorStateInfo state = CineAbilityRef.Anim.GetCurrentAnimatorStateInfo(0);
		int animaHash = Animator.StringToHash("Base Layer." + CineAbilityRef.AnimationName.ToString());

		// Compares the hash of "Base Layer.<AnimationName>" with layer 0's current state, so a
		// call made while any other state plays does nothing.
		if (state.nameHash == animaHash)
		{
			List<GameObject> targets = CineAbilityRef.GetTargets();
			foreach (GameObject target in targets)
			{
				if (CineAbilityRef.ProjectileEffect[index] != null && CineAbilityRef.ProjectileEffect[index].EffectToPlay != null)
				{
					GameObject tmp;
					Transform tmpT;
					
					// With a parented spawn bone the effect follows the bone at the given offset.
					// Unparented, it starts there and keeps the prefab rotation only when Time >
					// 0, otherwise it takes the caster's rotation. With no bone it starts 1.5
					// units above the caster.
					if (CineAbilityRef.ProjectileEffect[index].SpawnBone != null)
					{
						if (CineAbilityRef.ProjectileEffect[index].Parented)
						{
							tmp = CFX_SpawnSystem.Instance.GetNextObject(CineAbilityRef.ProjectileEffect[index].EffectToPlay, false);
							tmpT = tmp.transform;
							Transform SpawnBone = CineAbilityRef.ProjectileEffect[index].SpawnBone.transform;
							tmpT.position = SpawnBone.position + CineAbilityRef.ProjectileEffect[index].Offset;
							tmpT.rotation = CineAbilityRef.ProjectileEffect[index].EffectToPlay.transform.rotation;
							tmpT.parent = SpawnBone.transform;
							tmp.SetActive(true);
						}
						else
						{
							tmp = CFX_SpawnSystem.Instance.GetNextObject(CineAbilityRef.ProjectileEffect[index].EffectToPlay, false);
							tmpT = tmp.transform;
							tmpT.position = CineAbilityRef.ProjectileEffect[index].SpawnBone.transform.position + CineAbilityRef.ProjectileEffect[index].Offset;
							if (CineAbilityRef.ProjectileEffect[index].Time > 0)
							{
								tmpT.rotation = CineAbilityRef.ProjectileEffect[index].EffectToPlay.transform.rotation;
							}
							else
							{
								tmpT.rotation = transform.rotation;
							}
							tmp.SetActive(true);
						}
					}
					else
					{
						tmp = CFX_SpawnSystem.Instance.GetNextObject(CineAbilityRef.ProjectileEffect[index].EffectToPlay, false);
						tmpT = tmp.transform;
						tmpT.position = transform.position + new Vector3(0, 1.5f, 0);
						tmpT.rotation = CineAbilityRef.ProjectileEffect[index].EffectToPlay.transform.rotation;
						tmp.SetActive(true);
					}

					// The aim point defaults to 1.5 units above the target's origin and is
					// replaced by any child whose name matches targetBoneString; if several match,
					// the last one found wins.
					Vector3 targetPos = target.transform.position + new Vector3(0, 1.5f, 0);
					Transform[] targetTransform = target.gameObject.GetComponentsInChildren<Transform>();

					foreach (Transform t in targetTransform)
					{
						if (t.name == CineAbilityRef.ProjectileEffect[index].targetBoneString.ToString())
						{
							targetPos = t.position;
						}
					}

					// Lobbed effects follow the points ArcToPoint returns, starting from the spawn
					// bone, or from the caster's world object when there is no bone, with YOffset
					// passed as a vertical vector; the effect is oriented along the path.
					if (CineAbilityRef.ProjectileEffect[index].Lobbed)
					{
						Vector3[] VectorArray;
						if (CineAbilityRef.ProjectileEffect[index].SpawnBone != null)
						{
							VectorArray = ArcToPoint.GetVectorArray(CineAbilityRef.ProjectileEffect[index].SpawnBone.transform.position, targetPos, new Vector3(0, CineAbilityRef.ProjectileEffect[index].YOffset, 0), CineAbilityRef.ProjectileEffect[index].Time);
						}
						else
						{
							VectorArray = ArcToPoint.GetVectorArray(Source.WorldObject.transform.position, targetPos, new Vector3(0, CineAbilityRef.ProjectileEffect[index].YOffset, 0), CineAbilityRef.ProjectileEffect[index].Time);
						}

						LeanTween.moveSpline(tmp, VectorArray, CineAbilityRef.ProjectileEffect[index].Time)
								 .setEase(LeanTweenType.linear)
								 .setOrientToPath(true);

					}
					else if (CineAbilityRef.ProjectileEffect[index].Time > 0)
					{
						// With Time 0 or below the effect is not moved and stays at its spawn
						// point.
						tmp.transform.LookAt(targetPos);
                        LeanTween.move(tmp, targetPos, CineAbilityRef.ProjectileEffect[index].Time)
                                 .setEase(LeanTweenType.linear);
					}

					// The hit waits for the flight time, so it lands when the projectile arrives.
					StartCoroutine(CorPlayHitAnim(anim, hit, CineAbilityRef.ProjectileEffect[index].Time, tmp, target));

					DelayStopParticleEmission dspe = tmp.GetComponent<DelayStopParticleEmission>();

					// An effect that already carries a DelayStopParticleEmission gets its delay
					// set to the flight time and its stopper started.
					if (dspe != null)
					{
						dspe.Delay = CineAbilityRef.ProjectileEffect[index].Time;
						StartCoroutine(dspe.TimedParticleStopper());
					}
				}
			}
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}

	/// <summary>
	/// After the delay, the hit animation plays only for Enemy or NoEnemy first effects: anim 0, 1
	/// and 2 set HitWeak, Hit and Death, and other values are logged. A target without an Animator,
	/// or one already visually dead, ends the coroutine before the target effect plays.
	/// </summary>
	public IEnumerator CorPlayHitAnim(int anim, int index, float delay, GameObject tmp, GameObject target)
	{
		yield return new WaitForSeconds(delay);

		if (target != null)
		{
			if (CineAbilityRef.AbilityRef.AbilityRef.EffectList[0].TargetingMethod == TorlaNex.MightAndMayhem.Client.Models.TargetingMethods.Enemy || CineAbilityRef.AbilityRef.AbilityRef.EffectList[0].TargetingMethod == TorlaNex.MightAndMayhem.Client.Models.TargetingMethods.NoEnemy)
			{
				Animator targetAnimator = target.GetComponent<Animator>();

				if (targetAnimator == null)
				{
					DisplayUtils.LogError("ProjectileAbility.CorPlayHitAnim::Couldn't find the targetAnimator, breaking from coroutine");
					yield break;
				}

				CinematicAbility ca = target.GetComponent<CinematicAbility>();
				
				if (ca != null && ca.Source.isVisuallyDead)
				{
					yield break;
				}
				
				switch (anim)
				{
					case 0:
					{
						targetAnimator.SetBool("HitWeak", true);
						break;
					}
					case 1:
					{
						targetAnimator.SetBool("Hit", true);
						break;
					}
					case 2:
					{
						targetAnimator.SetBool("Death", true);
						break;
					}
					default:
					{
						DisplayUtils.LogError("AnimController::PlayAnim Can't find animation for int " + anim);
						break;
					}
				}
			}
		}
		
		if (tmp != null)
		{
			DelayStopParticleEmission dsp = tmp.GetComponent<DelayStopParticleEmission>();
			if (dsp == null)
			{
				dsp = tmp.AddComponent<DelayStopParticleEmission>();
				dsp.Delay = delay;
			}
		}

		// Also reached when the target is null or the targeting method is not an enemy one.
		CineAbilityRef.PlayTargetEffectProjectile(index, CineAbilityRef.AbilitySlot, target);
	}
}
