/*
 * Shows a combo sprite once, at the first visual impact after Init, and then stops listening.
 */
using UnityEngine;

public class StatusEffect_Combo : StatusEffect_Stacked 
{
    public override void Init ()
    {
        base.Init ();
        Negative = false;
        bm.OnVisualImpact += OnVisualImpact;
   }
	
	public override void Activate ()
	{
		IncreaseEffect ();
		Name = "Combo";
	}

	public override void IncreaseEffect ()
	{
		base.IncreaseEffect ();
	}

	public void OnVisualImpact (CharacterManager targ, CharacterManager src, BattleAbility ability)
	{
		// The sprite appears over Source, offset by the target's floating-sprite count, which goes
		// up afterwards: a count of 2 gives 0.8 and leaves 3.
		BattleText.FloatingSprite (Source, "combo", Target.floatingSprites++ * .4f);
		bm.OnVisualImpact-= OnVisualImpact;
    }

	public override void OnObjectDestroy ()
	{
		base.OnObjectDestroy ();
		Deactivate ();
    }

    public override string GetIconId()
    {
        return "iS1_35";
    }
}
