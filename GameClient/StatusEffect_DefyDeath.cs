/*
 * A status effect type whose behaviour comes entirely from StatusEffect.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_DefyDeath : StatusEffect
{
    public StatusEffect_DefyDeath()
    {
    }
}
