/*
 * Lists the characters that dialogue can refer to.
 */
using UnityEngine;

public enum DialogueCharacters
{
    /// <summary>
    /// Members are numbered from zero in listed order, so reordering changes their integer values.
    /// </summary>
    QuestBot, Lord_Bot, Big_Chief, Urmuk, Faceless_Knight, Banditron, King_Dragon, Lorcan, Realmcrush, 
    SOLO, Infernus, Corrodus, DragonoTron, DragonoTronX, Fat_Rat,
    Sorcerer,
    Bandit_Girl,
    Knight_Errant
}
