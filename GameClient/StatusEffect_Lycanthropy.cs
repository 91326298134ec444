/*
 * Swap-target effect that turns the target into one of two forms, each with an even chance. It
 * gives the SwapTarg base the chosen id and the lycan fang prefab.
 */
using UnityEngine;
using Models = TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Lycanthropy : StatusEffect_SwapTarg
{
    #region General Effect Methods
    
    public StatusEffect_Lycanthropy() {}


    public override void Init()
    {
        base.Init();
        Negative = false;
    }

    public override void Activate()
    {
        base.Activate();
        Name = "Fang of the Lycan";
        SwapFX = (GameObject)Resources.Load("Cinematic/Prefabs/LycanFang");
        // Next(0, 2) returns 0 or 1, so each id has half the chance.
        if (bm.Rng.Next(0, 2) == 0)
        {
            newId = 1066;
        }
        else
        {
            newId = 1083;
        }
    }

    public override string GetIconId()
    {
        return "iS1_24";
    }

    public override void Deactivate()
    {
        // Removes every Lycanthropy entry from the target, not only this one, before the base
        // teardown.
        Target.ActiveEffects.RemoveAll(o => o.Type == Models.EffectTypes.Lycanthropy);
        base.Deactivate();
    }
    public override string GetStatusEffectSpriteId()
    {
        return "lycanthropy";
    }

    #endregion
}
