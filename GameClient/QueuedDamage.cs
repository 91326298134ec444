/*
 * Holds one pending damage or healing amount, with its source character, ability and id, and
 * formats them as text for logging.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class QueuedDamage
{
    public int uid;
    public CharacterManager source;
    public BattleAbility abilityRef;
    public float total;
    /// <summary>
    /// True marks the total as healing rather than damage.
    /// </summary>
    public bool healing;
    public QueuedDamage(CharacterManager src, BattleAbility ability, int id, float a, bool h)
    {
        source = src;
        abilityRef = ability;
        uid = id;
        total = a;
        healing = h;
    }
    /// <summary>
    /// Reads through source and abilityRef, so both must be set before this is called.
    /// </summary>
    public override string ToString()
    {
        string result = "Source [" + this.source.CachedCharacter.GetName() + " " + this.source.CachedCharacter.BattleCharacterID + "] " +
            "Ability [" + this.abilityRef.AbilityRef.Name + "] ID [" + uid + "] total [" + this.total + "] healing [" + this.healing.ToString() + "]";
        return result;
    }
}
