/*
 * Raises the source character's Offense, not the target's, by a share of its base offense, and
 * takes the bonus back when the effect is deactivated or destroyed.
 */
using UnityEngine;

public class StatusEffect_Adrenaline : StatusEffect_Stacked 
{
	public override void Init ()
	{
		base.Init ();
		Negative = false;
	}

	public override void Activate ()
	{
		// Ref BM
		bm = BattleManager.Instance;

		IncreaseEffect ();

		Name = "Adrenaline";
	}

	public override void IncreaseEffect ()
	{
		if (Charges < ChargeLimit)
		{
			base.IncreaseEffect ();
            // Potency is worked out again on each allowed increase: a base offense of 200 at the
            // character's level and evolution with Multiplier 0.1 gives 20, which is added to
            // Source.Offense.
            float offense = Source.CachedCharacter.GetBaseCharacter().GetOffense(Source.CachedCharacter.Level, Source.CachedCharacter.Evolution);
            Potency = offense * Multiplier;
			Source.Offense += Potency;
		}
	}

	public override void Deactivate ()
	{
		base.Deactivate ();
		Source.Offense -= Potency;
		Target.RemoveEffect (this);
	}

	public override void OnObjectDestroy ()
	{
		base.OnObjectDestroy ();
		Deactivate ();
	}

    public override string GetIconId()
    {
        return "iS1_18";
    }

    public override string GetStatusEffectSpriteId()
    {
        return "adrenaline";
    }
}
