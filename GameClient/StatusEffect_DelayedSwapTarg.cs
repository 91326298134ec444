/*
 * A timed effect that records the target's character manager, world object, character ID and
 * evolution in public fields when it activates. It refuses targets that are polymorphed or that
 * own an ability with a Swap effect.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_DelayedSwapTarg : StatusEffect_Timed_EveryRound 
{
	
	public bool alreadyApplied = false;

	public GameObject oldWO;
	public CharacterManager oldCM;
	public int oldID;
	public int oldEvo;

	public string SwapTo;
	public GameObject SwapFX;
	public int newID;	
	
	
	public override void Init ()
	{
		base.Init ();
		Negative = false;
    }

	public override void Activate ()
	{
		base.Activate ();

		oldCM = Target;
		
		oldID = Target.CachedCharacter.CharacterID;
		oldWO = Target.WorldObject;
		
		oldEvo = Target.CachedCharacter.Evolution;
	}

	public override void Deactivate ()
	{
		base.Deactivate ();
	}

	public override bool PreApply (CharacterManager target)
	{
		// A single ability with a Swap effect, among all of the target's abilities, is enough to
		// block it.
		foreach (BattleAbility a in Target.AllAbilities)
		{
			if (BattleAbility.AbilityHasEffectType(a, EffectTypes.Swap))
				return false;
		}

		if (Target.Polymorphed())
		{
			return false;
		}

		return true;
	}
}
