/*
 * Extension methods summarise a team's characters: an integer average and a sum of levels, a
 * rounded-up evolution average where elite characters count as 4, and a count. Each method skips
 * null entries in Characters, though the evolution average divides by the full list count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem {
    public static class BattleTeamModelExtensions {

        public static int GetTeamLevel(this BattleTeamModel team)
        {
            // Nulls are dropped first; integer division truncates, so levels 3 and 4 give 7 / 2 =
            // 3.
            List<BattleCharacterModel> chars = team.Characters.Where ((BattleCharacterModel c) => { return c != null; } ).ToList ();
            if ( chars.Count == 0 )
                return 0;
            if ( chars.Count == 1)
                return chars[0].Level;

            int val = 0;
            foreach (BattleCharacterModel c in chars) {
                val += c.Level;
            }

            return val / chars.Count;
        }

        public static int GetTeamSum (this BattleTeamModel team)
        {
            int val = 0;
            foreach (BattleCharacterModel c in team.Characters.Where ((BattleCharacterModel c) => { return c != null; } )) {
                val += c.Level;
            }

            return val;
        }

        public static int GetTeamEvolutionAverage(this BattleTeamModel team)
        {
            // An empty list gives 1, not 0.
            if (team.Characters.Count == 0)
                return 1;

            float val = 0f;
            foreach (BattleCharacterModel c in team.Characters.Where ((BattleCharacterModel c) => { return c != null; } )) {
                // Each character's CharacterID must be a key in GameMetadata.Characters.
                if (GameMetadata.Characters[c.CharacterID].IsElite)
                    val += 4.0f;
                else
                    val += c.Evolution;
            }

            // Null entries still count in the divisor: one elite and one null give 4 / 2 = 2.
            // Evolutions 1 and 2 give 1.5, rounded up to 2.
            return (int)Math.Ceiling(val / team.Characters.Count);
        }

        public static int GetTeamSize (this BattleTeamModel team) {
            // Counts only non-null entries.
            return team.Characters.Where ((BattleCharacterModel c) => { return c != null; } ).Count();
        }
    }
}
