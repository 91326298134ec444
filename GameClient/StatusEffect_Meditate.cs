/*
 * Positive buff named Meditation; apart from the name, the positive flag and its icon id, its
 * behavior comes from StatusEffect_Buff.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using Models = TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Meditate : StatusEffect_Buff 
{

    #region General Effect Methods

    public StatusEffect_Meditate() { }

    public override void Init()
    {
        base.Init();
        Negative = false;
    }

    public override void Activate()
    {
        base.Activate();
        Name = "Meditation";
    }

    public override string GetIconId()
    {
        return "iS1_25";
    }
    
    #endregion
}
