using UnityEngine;
using Models = TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Makes the target aim at the caster until the effect ends.
/// </summary>
public class StatusEffect_Provoke : StatusEffect_Timed_EveryRound
{
    #region General Effect Descriptions
    /*
        A Provoke Effect is an effect that interferes with Source/Target relationship so that 
        Ai Characters specifically, will target who the effect was cast upon, rather than it's normal target,
        which would probably be out of this abilities target distribution scheme
    */
    #endregion


    #region General Effect Methods
    
    public StatusEffect_Provoke() {}


    public override void Init()
    {
        base.Init();
        Negative = true;
        // Set in Init so the override exists before activation; cleared in Deactivate.
        Target._TargetOverride = Source;
    }

    public override void Activate()
    {
        base.Activate();
        Name = "Provoked";
    }

    public override void Deactivate()
    {
        base.Deactivate();
        Target._TargetOverride = null;
    }
    public override void OnObjectDestroy()
    {
        base.OnObjectDestroy();
        Deactivate();
    }

    public override string GetIconId()
    {
        return "iS1_7";
    }
    #endregion
}
