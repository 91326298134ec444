/*
 * Fires this trigger with no target list when its Source character plays an animation whose name
 * equals AnimationName. The handler is registered in OnLoad and removed in OnUnload.
 */
using UnityEngine;

public class CT_AnimationPlayed : CT_BaseTrigger
{
    public string AnimationName;

    public override void OnLoad()
    {
        base.OnLoad();
        TriggerType = CineModTrigger.AnimationPlayed;
        BattleEvents.OnAnimationPlayed += OnAnimationPlayed;
    }

    public void OnAnimationPlayed(string AnimPlayed, CharacterManager source, AnimatorStateInfo AnimStateInfo)
    {
        // Unity's overloaded equality reports a destroyed component as null, so this check stops
        // the handler from acting on an object that has been destroyed.
        if (this == null)
        {
            return;
        }
        if (!enabled)
        {
            return;
        }

        if (Source == null)
        {
            return;
        }

        if (Source != source)
        {
            return;
        }

        if (AnimPlayed == string.Empty)
        {
            return;
        }

        if (AnimPlayed == AnimationName)
        {
            Trigger(null);
        }
    }

    public override void OnUnload()
    {
        base.OnUnload();
        BattleEvents.OnAnimationPlayed -= OnAnimationPlayed;
    }
}
