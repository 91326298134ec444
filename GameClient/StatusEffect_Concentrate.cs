/*
 * A Buff named Concentration with its own icon; all other behaviour comes from StatusEffect_Buff.
 */
using UnityEngine;

public class StatusEffect_Concentrate : StatusEffect_Buff 
{
	public override void Init ()
	{
		base.Init ();
		Negative = false;
	}

	public override void Activate ()
	{
		base.Activate ();
		Name = "Concentration";
	}

    public override string GetIconId()
    {
        return "iS1_15";
    }
}
