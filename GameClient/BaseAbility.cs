using UnityEngine;

/// <summary>
/// Base ability type is a virtual class for all abilities to use shared methods
/// </summary>
public class BaseAbility : MonoBehaviour {

	/// <summary>
	/// Reference to ability controller object
	/// </summary>
	public CinematicAbility CineAbilityRef;
	/// <summary>
	/// Reference to caster object
	/// </summary>
	public CharacterManager Source;
	/// <summary>
	/// Where did the character start
	/// </summary>
	public Vector3 OriginPos;
	/// <summary>
	/// Where was the character oriented
	/// </summary>
	public Vector3 OriginRot;
	/// <summary>
	/// What position does the character want to go to
	/// </summary>
	public Vector3 TargetPos;
	/// <summary>
	/// What rotation will the caster want to be at during the ability
	/// </summary>
	public Vector3 TargetRot;
	/// <summary>
	/// What ability slot number for synced cinematic abilities
	/// </summary>
	public int AbilitySlot;

	/// <summary>
	/// Virtual Init function that gets overriden by child class
	/// This is used to setup the inital target and local vars
	/// </summary>
	/// <param name="_CineAbilityRef">The _ cine ability reference.</param>
	public virtual void Init(CinematicAbility _CineAbilityRef)
	{
		// Rotation is taken from this object, but the origin position is the caster's starting
		// position, not the current one.
		OriginRot = transform.rotation.eulerAngles;
		CineAbilityRef = _CineAbilityRef;
		Source = CineAbilityRef.Source;
		OriginPos = Source.StartingPosition;
	}

	/// <summary>
	/// activate ability function
	/// </summary>
	/// <param name="_CineAbilityRef">The _ cine ability reference.</param>
	public virtual void Activate(CinematicAbility _CineAbilityRef)
	{
		// Activate refreshes the origin and slot, so Init values are overwritten each time the
		// ability runs.
		OriginPos = Source.StartingPosition;
		CineAbilityRef = _CineAbilityRef;
		AbilitySlot = CineAbilityRef.AbilitySlot;
		// The animator bool is named after the enum value, so enum names must match animator
		// parameters exactly.
		CineAbilityRef.Anim.SetBool(CineAbilityRef.AnimationName.ToString(), true);
	}

	/// <summary>
	/// Virtual deactivate funciton
	/// </summary>
	public virtual void Deactivate()
	{

	}
	
	/// <summary>
	/// Resets the position of the character after the ability is done playing and activates the return ability function
	/// </summary>
	/// <param name="ca">The ca.</param>
	public void ResetPosition(CinematicAbility ca)
	{
		// Several abilities may receive the reset; only the one whose slot matches the finished
		// ability sends the caster back, so arrival is reported once.
		if (AbilitySlot == ca.AbilitySlot)
		{
			BattleManager.Instance.CharacterArriveBack(ca.Source, ca.AbilityRef);
		}          
	}
}
