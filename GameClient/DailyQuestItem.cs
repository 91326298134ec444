/*
 * Fills one daily-quest row by joining the account's progress record with the quest's metadata.
 * Completed quests show a collect view. Unfinished quests show the reward and, once the cooldown
 * has elapsed, a refresh button. Buttons are tagged with an action string and the quest id.
 * SetTapped hides both buttons.
 */
using UnityEngine;
using System;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class DailyQuestItem : MonoBehaviour
{
    public UILabel Title;
    public UILabel Description;
    public UILabel Reward;

    public UILabel CollectReward;

    public UISprite Completed;

    public GameObject RewardContainer;
    public GameObject CollectContainer;
    public iButton RefreshButton;
    public iButton CollectButton;

    public void Set(int questId)
    {
        // The id must exist in the account's list: List.Find returns null when nothing matches,
        // and questData.ID would then throw.
        var questData = Account.account.DailyQuests.Find(i => i.ID == questId);
        var quest = GameMetadata.DailyQuests[questData.ID];

        Title.text = quest.Title;
        Description.text = string.Format("{0} [aaddff]({1}/{2})", quest.Description, questData.Progress, quest.TargetValue);

        // Progress at or past the target counts as done, so both 5/5 and 6/5 take this branch.
        if (questData.Progress >= quest.TargetValue)
        {
            Completed.enabled = true;
            RewardContainer.SetActive(false);
            CollectContainer.SetActive(true);
            RefreshButton.gameObject.SetActive(false);
            CollectButton._TYPE = "collectReward";
            CollectButton._ID = questId;
            // The value comes before the icon: a RewardValue of 50 gives "+50" followed by the
            // currency icon string.
            CollectReward.text = string.Format("+{1}{0}", DisplayUtils.GetCurrencyIcon(quest.RewardCurrencyType), quest.RewardValue.ToString());
        }
        else
        {
            Completed.enabled = false;
            CollectContainer.SetActive(false);
            RewardContainer.SetActive(true);
            Reward.text = string.Format("+{1}{0}", DisplayUtils.GetCurrencyIcon(quest.RewardCurrencyType), quest.RewardValue.ToString());

            //ref quest
            if (((ServerTime.Now - questData.ActivationTime).TotalHours > DailyQuest.RecycleCooldown.TotalHours))
            {
                // Elapsed hours must be strictly greater than the cooldown, so an elapsed time
                // exactly equal to it keeps the button hidden.
                RefreshButton.gameObject.SetActive(true);
                RefreshButton._TYPE = "refreshQuest";
                RefreshButton._ID = questId;
            }
            else
            {
                RefreshButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides both buttons, including any that are already hidden.
    /// </summary>
    public void SetTapped()
    {
        RefreshButton.gameObject.SetActive(false);
        CollectButton.gameObject.SetActive(false);
    }
}
