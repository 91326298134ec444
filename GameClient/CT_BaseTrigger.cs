/*
 * Common base for cinematic triggers; GetString reports the trigger type's name.
 */
using UnityEngine;

public class CT_BaseTrigger : CinematicModule
{
	public CineModTrigger TriggerType;

    public override string GetString()
    {
        return TriggerType.ToString();
    }
}
