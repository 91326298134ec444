/*
 * A negative timed effect that only sets its name and writes a log line when it activates and
 * deactivates; its timing comes from StatusEffect_Timed.
 */
using UnityEngine;

public class StatusEffect_Disrupt : StatusEffect_Timed
{
	public override void Init ()
	{
		base.Init ();
		Negative = true;
	}

	public override void Activate ()
	{
		base.Activate ();

		Name = "[AA0000]Disrupt";

		Debug.Log ("Disrupt Activated: Disabling Passives");
	}
	
	public override void Deactivate ()
	{

		base.Deactivate ();

		Debug.Log ("Disrupt Complete: Enabling Passives");
    }

    public override string GetIconId()
    {
        return "iS1_3";
    }
}
