/*
 * Makes the same form swap as the timed lycanthropy effect. Here the name, prefab and random id
 * are chosen in Init, applyImmediately is set there too, and PreApply accepts any target.
 */
using UnityEngine;
using Models = TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_LycanthropyInstant : StatusEffect_SwapTarg
{
    #region General Effect Methods
    
    public StatusEffect_LycanthropyInstant() {}


    public override void Init()
    {
        base.Init();
        Negative = false;
		// Set in Init together with the swap id, so both are in place before Activate runs.
		applyImmediately = true;
        Name = "Fang of the Lycan";
        SwapFX = (GameObject)Resources.Load("Cinematic/Prefabs/LycanFang");
        if (bm.Rng.Next(0, 2) == 0)
        {
            newId = 1066;
        }
        else
        {
            newId = 1083;
        }
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override string GetIconId()
    {
        return "iS1_24";
    }

    public override void Deactivate()
    {
        // Clears every effect of type Lycanthropy from the target before the base teardown.
        Target.ActiveEffects.RemoveAll(o => o.Type == Models.EffectTypes.Lycanthropy);
        base.Deactivate();
    }
    public override string GetStatusEffectSpriteId()
    {
        return "lycanthropy";
    }

    /// <summary>
    /// Returns true whatever target is passed.
    /// </summary>
    public override bool PreApply(CharacterManager target)
    {
        return true;
    }
    #endregion
}
