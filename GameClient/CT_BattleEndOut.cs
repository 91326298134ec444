/*
 * Fires this trigger with no targets when the battle-end-out event arrives, but only if Source is
 * among the battle manager's characters.
 */
using UnityEngine;

public class CT_BattleEndOut : CT_BaseTrigger 
{
    public bool IgnoreIfDead;

	public override void OnLoad()
    {
        base.OnLoad();
        TriggerType = CineModTrigger.BattleEndOut;
        BattleEvents.OnBattleEndOut += OnBattleEndOut;
    }

    public override void OnUnload()
    {
        base.OnUnload();
		BattleEvents.OnBattleEndOut -= OnBattleEndOut;
    }

    void OnBattleEndOut()
    {
        if (Source == null)
        {
            return;
        }

        // With IgnoreIfDead set, a dead Source character stops the trigger from firing.
        if (IgnoreIfDead && Source.CachedCharacter.IsDead)
        {
            return;
        }

		foreach (var curCharacter in BattleManager.Instance.CharacterManagers)
		{
			if (curCharacter == Source)
			{
                Trigger(null);
                // Stops at the first match so the trigger fires at most once per event.
                break;
			}
		}
    }
}
