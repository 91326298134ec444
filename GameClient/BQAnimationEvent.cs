using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Animation event for playing and syncing our effects and animations
/// </summary>
public class BQAnimationEvent : MonoBehaviour
{
	/// <summary>
	/// These are the animation name references used for playing animations
	/// </summary>
	public enum BQAnimationNames
	{
		Idle,
		Victory,
		Death,
		Hit,
		HitWeak,
		MoveForward,
		MoveBack,
		Stun,
		MoveForward0,
		MoveBack0
	}
	/// <summary>
	/// Used to change animations in state machine
	/// </summary>
	public BQAnimationNames AnimationName;

	/// <summary>
	/// Used to cache the animator component
	/// </summary>
	Animator Anim;
	/// <summary>
	/// List of effects to be played at specific time by animation event
	/// </summary>
	public List<CinematicEffect> SourceEffect = new List<CinematicEffect>();

	/// <summary>
	/// Used to cache animator component
	/// </summary>
	public void Start()
	{
		Anim = GetComponent<Animator>();
	}

	/// <summary>
	/// Used by animation events to play sequential based effects during an animation
	/// </summary>
	/// <param name="i">The i.</param>
	public void PlaySourceEffect(int i)
	{
		// The roll is taken before the index check, so an out-of-range index still consumes a
		// random value.
		float RandomEffect = Random.Range(0f, 1f);

		// Animation events may fire indexes beyond the list; those are ignored rather than
		// throwing.
		if(i > SourceEffect.Count - 1)
		{
			return;
		}

		if (RandomEffect < SourceEffect[i].Chance)
		{

			AnimatorStateInfo animStateInfo = Anim.GetCurrentAnimatorStateInfo(0);
			// The effect only plays while layer 0 is in this component's named state, so events
			// from blended or other states spawn nothing.
			if (animStateInfo.nameHash == Animator.StringToHash("Base Layer." + AnimationName.ToString()) && SourceEffect[i].EffectToPlay != null)
			{
				// The instance comes from the spawn pool inactive; it must be positioned before
				// SetActive, or it would flash at its old spot.
				GameObject effectInstance = CFX_SpawnSystem.Instance.GetNextObject(SourceEffect[i].EffectToPlay, false);
				if (effectInstance == null)
					return;


				if (AnimationName == BQAnimationNames.Death)
				{
					// On Death, effects are registered so they can be turned off if the character
					// revives.
					DeactivateOnRevive deactivateOnRevive = gameObject.GetComponent<DeactivateOnRevive>();
					if(deactivateOnRevive == null)
					{
						// A freshly added component only records the effect when a cinematic
						// source exists to initialise it with.
						deactivateOnRevive = gameObject.AddComponent<DeactivateOnRevive>();
						CinematicAbility cinematicAbility = GetComponent<CinematicAbility>();
						if(cinematicAbility != null && cinematicAbility.Source != null)
						{
							deactivateOnRevive.Init(cinematicAbility.Source);
							deactivateOnRevive.ObjectsToDeactivate.Add(effectInstance);
						}
					}
					else
					{
						deactivateOnRevive.ObjectsToDeactivate.Add(effectInstance);
					}
				}



				if (SourceEffect[i].SpawnBone != null)
				{

					if(SourceEffect[i].Parented)
					{
						effectInstance.transform.parent = SourceEffect[i].SpawnBone.transform;
						// Parented effects use the prefab's own position and rotation as a local
						// offset from the bone, not as world values.
						effectInstance.transform.localPosition = SourceEffect[i].EffectToPlay.transform.position + SourceEffect[i].Offset;
						effectInstance.transform.localRotation = SourceEffect[i].EffectToPlay.transform.rotation;

						effectInstance.SetActive(true);
					}
					else
					{
						effectInstance.transform.position = SourceEffect[i].SpawnBone.transform.position + SourceEffect[i].Offset;
						effectInstance.transform.rotation = SourceEffect[i].EffectToPlay.transform.rotation;
						effectInstance.SetActive(true);
					}


				}
				else
				{
					effectInstance.transform.position = transform.position + SourceEffect[i].Offset;
					effectInstance.transform.rotation = SourceEffect[i].EffectToPlay.transform.rotation;
					effectInstance.SetActive(true);
				}


			}
		}

	}


}
