/*
 * Fires this module's ActionId group with no subtargets when the battle-end event is raised. It
 * does this only if the source character is still among the battle's character managers.
 */
using UnityEngine;

public class CT_BattleEndIn : CT_BaseTrigger
{
    public override void OnLoad()
	{
        base.OnLoad ();

        TriggerType = CineModTrigger.BattleEndIn;

        BattleEvents.OnBattleEndIn += OnBattleEndIn;
    }
    
    public override void OnUnload()
	{
        base.OnUnload ();

        BattleEvents.OnBattleEndIn -= OnBattleEndIn;
    }

    private void OnBattleEndIn()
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
