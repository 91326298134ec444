/*
 * Negative swap-target effect named Frog that turns the target into the form with id 1078, using
 * the polymorph prefab as its swap effect; the SwapTarg base handles teardown.
 */
using UnityEngine;
using Models = TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Polymorph : StatusEffect_SwapTarg
{
    #region General Effect Methods
    
    public StatusEffect_Polymorph() {}


    public override void Init()
    {
        base.Init();
        Negative = true;
    }

    public override void Activate()
    {
        base.Activate();
        Name = "Frog";
        SwapFX = (GameObject)Resources.Load("Cinematic/Prefabs/Polymorph");
        newId = 1078;
    }

    public override string GetIconId()
    {
        return "iS1_22";
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
    public override string GetStatusEffectSpriteId()
    {
        return "Frog";
    }

    #endregion
}
