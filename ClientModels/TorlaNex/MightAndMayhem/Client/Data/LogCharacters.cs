/*
 * Supplies fixed one-character strings that battle log text embeds as icons for currencies, stats,
 * quality tiers, crates, stars, roles and races. The class holds no state, and each property
 * returns the same literal on every call. The three lookup methods turn a numeric quality, a
 * TeamRoles value or a CharacterRaces value into one of these properties, so log lines can be
 * built straight from game data. Every lookup returns an empty string for a value it does not map,
 * so appending its result drops the icon instead of throwing.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Contains methods for wrapping text with emote icons used in battle log entries.
    /// None of the text will actually need to be written out by hand, they will always use these methods.
    /// </summary>
    public static class LogCharacters
    {
        /// <summary>
        /// Callers concatenate these literals into log strings, so changing a character here
        /// changes every log entry that uses it.
        /// </summary>
        public static string Gem { get { return "♥"; } }
        public static string Gold { get { return "♦"; } }
        public static string Orb { get { return "♣"; } }
        public static string Dust { get { return "♠"; } }
        public static string Token { get { return "¹"; } }
        public static string Credit { get { return "₆"; } }
        public static string Trophy { get { return "₉"; } }
        public static string Context { get { return "₇"; } }
        
        public static string AllianceGold { get { return "⁺"; } }
        public static string AllianceGem { get { return "₊"; } }

        public static string Attack { get { return "²"; } }
        public static string Health { get { return "⁰"; } }

        /// <summary>
        /// GetQualityIcon selects these by number, so the digit in each name is the quality value
        /// that returns it.
        /// </summary>
        public static string Quality1 { get { return "³"; } }
        public static string Quality2 { get { return "⁴"; } }
        public static string Quality3 { get { return "⁵"; } }
        public static string Quality4 { get { return "⁶"; } }
        public static string Quality5 { get { return "⁷"; } }
        public static string Quality6 { get { return "⁸"; } }

        public static string NormalCrate { get { return "₁"; } }
        public static string PremiumCrate { get { return "₂"; } }
        public static string Chest { get { return "₃"; } }

        public static string StarFilled { get { return "₄"; } }
        public static string StarEmpty { get { return "₅"; } }

        /// <summary>
        /// GetRoleIcon returns Role_Fighter for TeamRoles.Damage, even though the names differ.
        /// </summary>
        public static string Role_Tank { get { return "₀"; } }
        public static string Role_Fighter { get { return "⁹"; } }
        public static string Role_Healer { get { return "₈"; } }

        public static string Race_Human { get { return "ⁿ"; } }
        public static string Race_Robot { get { return "ₐ"; } }
        public static string Race_Beast { get { return "ₑ"; } }
        public static string Race_Orc { get { return "ₒ"; } }
        public static string Race_Dragon { get { return "ₓ"; } }
        public static string Race_Magical { get { return "ₔ"; } }


        /// <summary>
        /// Maps qualities 1 to 6 one-to-one, so quality 4 returns Quality4, while 0, negative
        /// values or 7 and above return an empty string.
        /// </summary>
        public static string GetQualityIcon(int quality)
        {
            switch (quality)
            {
                case 1: return Quality1;
                case 2: return Quality2;
                case 3: return Quality3;
                case 4: return Quality4;
                case 5: return Quality5;
                case 6: return Quality6;
                default: return "";
            }
        }


        /// <summary>
        /// Any TeamRoles value other than Healer, Tank or Damage returns an empty string.
        /// </summary>
        public static string GetRoleIcon(TeamRoles role)
        {
            switch(role)
            {
                case TeamRoles.Healer: return Role_Healer;
                case TeamRoles.Tank: return Role_Tank;
                case TeamRoles.Damage: return Role_Fighter;
                default: return "";
            }
        }


        /// <summary>
        /// Each of the six listed races has its own icon, and any other value, including an
        /// undefined cast, returns an empty string.
        /// </summary>
        public static string GetRaceIcon(CharacterRaces race)
        {
            switch (race)
            {
                case CharacterRaces.Human: return Race_Human;
                case CharacterRaces.Robot: return Race_Robot;
                case CharacterRaces.Beast: return Race_Beast;
                case CharacterRaces.Orc: return Race_Orc;
                case CharacterRaces.Dragon: return Race_Dragon;
                case CharacterRaces.Magical: return Race_Magical;
                default: return "";
            }
        }
    }
}
