/*
 * Raises the source's Offense by Potency for each allowed charge and destroys itself as soon as
 * the target completes any ability. Deactivate runs on destroy, subtracts Potency once and unhooks
 * the event.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Enrage : StatusEffect_Stacked 
{
	public override void Init ()
	{
		base.Init ();
		Negative = false;
	}
	
	public override void Activate ()
	{
        bm = BattleManager.Instance;

		bm.OnAbilityComplete += OnAbilityComplete;

		IncreaseEffect ();
		Name = "Enrage";
	}

	public override void IncreaseEffect ()
	{
		if(Charges<ChargeLimit)
		{
			base.IncreaseEffect ();
	        // The bonus goes to Source, while removal is triggered by Target.
	        Source.Offense += Potency;
		}
	}

	public override void Deactivate ()
	{
		base.Deactivate ();
        Source.Offense -= Potency;
		bm.OnAbilityComplete -= OnAbilityComplete;
		Target.RemoveEffect (this);
	}

	public void OnAbilityComplete(CharacterManager source, BattleAbility ability)
	{
		// Remove if Cinematic
		if(source == Target)
		{
			Destroy(this);
		}
	}

	public override void OnObjectDestroy ()
	{
		base.OnObjectDestroy ();
		Deactivate ();
    }

    public override string GetIconId()
    {
        return "iS1_6";
    }

    public override string GetStatusEffectSpriteId()
    {
        return "enraged";
    }
}
