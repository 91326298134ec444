/*
 * Marks a daily reward button as current or not. Set looks up the reward by id in the game
 * metadata and shows the starburst and border only when it matches the account's current daily
 * reward.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.AppUtilities;


public class iDailyReward : iButton
{
    public UILabel Title;
    public UILabel Description;
    public UISprite Icon;
    public UISprite Starburst;
    public UISlicedSprite Border;

    public iDailyReward() { }

    public void Set(int id)
    {
        // An unknown id is logged and returns early, leaving both highlight sprites as they were.
        if (!GameMetadata.DailyRewards.ContainsKey(id))
        {
            DisplayUtils.LogError("iDailyReward.Set : Invalid DailyReward ID [" + id + "]");
            return;
        }

        DailyReward DailyRewardData = GameMetadata.DailyRewards[id];
        
        if (Account.account.CurrentDailyRewardId == DailyRewardData.DailyRewardID)
        {
            Starburst.enabled = true;
            Border.enabled = true;
        }
        else
        {
            Starburst.enabled = false;
            Border.enabled = false;
        }
    }
}
