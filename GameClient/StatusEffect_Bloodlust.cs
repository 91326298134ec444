/*
 * A Buff that differs only in its name and icon; the Offense bonus and its removal come from
 * StatusEffect_Buff.
 */
using UnityEngine;

public class StatusEffect_Bloodlust : StatusEffect_Buff 
{
	public override void Init ()
	{
		base.Init ();
		Negative = false;
	}
	
	public override void Activate ()
	{
		base.Activate ();
		Name = "BloodLust";
	}

    public override string GetIconId()
    {
        return "iS1_19";
    }
}
