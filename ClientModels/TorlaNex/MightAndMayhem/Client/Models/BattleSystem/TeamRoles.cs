/*
 * Gives the party roles used for team building, with alias names that resolve to the None, Tank,
 * Healer and Damage values.
 */
using System.ComponentModel;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    public enum TeamRoles
    {
        None,
        [Description("Frontline Defense")]Tank,
        [Description("Defensive Support")]Healer,
        [Description("Offensive Support")]Damage,
        /// <summary>
        /// UNKNOWN (4) and Support (5) are values of their own with no alias, unlike None (0).
        /// </summary>
        UNKNOWN,
        Support,
        DAMAGE = Damage,
        HEALER = Healer,
        TANK = Tank,
        UNSELECTED = None,
        Offense = Damage,
        Defense = Tank,
        Healing = Healer,
        Attack = Damage,
        Defend = Tank,
        Heal = Healer,
        DamageDealer = Damage
    }
}
