/*
 * Extension methods pick, from a battle's two player slots, the account whose ID matches the local
 * Account.AccountID or the one that differs. Both log an error and return null when the data is
 * null or no slot fits, and Player1 is checked first.
 */
using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem {
    public static class BattleDataExtensions {

        public static BattleAccountModel GetPlayerAccount(this BattleDataModel data)
        {
            if (data == null) {
                Debug.LogError ("Data is null");
                return null;
            }

            // If both slots hold the local ID, Player1 is returned.
            if (data.Player1 != null && data.Player1.ID == Account.AccountID)
                return data.Player1;
            else if (data.Player2 != null && data.Player2.ID == Account.AccountID)
                return data.Player2;

            Debug.LogError ("Unable to find Player account in Battle Data.");
            return null;
        }

        public static BattleAccountModel GetOpponentAccount(this BattleDataModel data)
        {
            if (data == null) {
                Debug.LogError ("Data is null");
                return null;
            }

            // The opponent is the first non-null slot whose ID differs; if both differ, Player1 is
            // returned.
            if (data.Player1 != null && data.Player1.ID != Account.AccountID)
                return data.Player1;
            else if (data.Player2 != null && data.Player2.ID != Account.AccountID)
                return data.Player2;

            Debug.LogError ("Unable to find Opponent account in Battle Data.");
            return null;
        }
    }
}
