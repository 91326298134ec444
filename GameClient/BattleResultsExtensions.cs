/*
 * Picks entries from a battle result's Players list by comparing each Id with Account.AccountID. A
 * matching Id marks the player and a differing Id marks the opponent. Both lookups skip null
 * entries, and they log an error and return null when data is null or no entry qualifies.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public static class BattleResultsExtensions
{
    ///
    /// Gets the Player's account from the BattleResultsModel.
    ///
    public static BattleResultsAccountModel GetPlayerAccount(this BattleResultsModel data)
    {
        if (data == null)
        {
            Debug.LogError("Data is null");
            return null;
        }

        foreach (var account in data.Players)
        {
            if (account == null)
            {
                continue;
            }

            // The first entry with a matching Id is returned, and any later duplicates are
            // ignored.
            if (account.Id == Account.AccountID)
            {
                return account;
            }
        }

        Debug.LogError("Unable to find Opponent account in Battle Results.");
        return null;

    }

    ///
    /// Gets the Opponent's account from the BattleResultsModel.
    ///
    public static BattleResultsAccountModel GetOpponentAccount(this BattleResultsModel data)
    {
        if (data == null)
        {
            Debug.LogError("Data is null");
            return null;
        }

        foreach (var account in data.Players)
        {
            if (account == null)
            {
                continue;
            }
            
            // Any non-null entry with a different Id qualifies. With three or more players, only
            // the first such entry in list order is returned.
            if (account.Id != Account.AccountID)
            {
                return account;
            }
        }

        Debug.LogError("Unable to find Opponent account in Battle Results.");
        return null;
    }
}
