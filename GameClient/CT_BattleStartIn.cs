/*
 * Mirrors the battle-end trigger for the battle-start event. It fires once with null subtargets,
 * and only if Source is one of BattleManager's current character managers.
 */
using UnityEngine;

public class CT_BattleStartIn : CT_BaseTrigger
{
    public override void OnLoad()
	{
        base.OnLoad ();

        TriggerType = CineModTrigger.BattleStartIn;

        BattleEvents.OnBattleStartIn += OnBattleStartIn;
    }
    
    public override void OnUnload()
	{
        base.OnUnload ();

        BattleEvents.OnBattleStartIn -= OnBattleStartIn;
    }

    private void OnBattleStartIn()
	{
        if (Source == null)
			return;

		foreach (var i in BattleManager.Instance.CharacterManagers)
		{
            if (i == Source)
            {
                Trigger(null);
                break;
            }
        }
    }
}
