/*
 * Fills one daily-quest row from the account's quest entry and its metadata. A quest whose
 * progress has reached its target shows the collect view, hides refresh and tags the collect
 * button with the quest id. An unfinished quest shows its reward and offers refresh only after the
 * recycle cooldown has passed since activation. SetTapped hides both buttons so the row cannot be
 * tapped again.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsMenu_DailyQuestItem : MonoBehaviour
{
    public LocalizedText Title;
    public LocalizedText Description;
    public LocalizedText Reward;
    public LocalizedText CollectReward;
    
    public Image Completed;

    public GameObject RewardContainer;
    public GameObject CollectContainer;
    
    public GameObject RefreshButton;
    public GameObject CollectButton;

    public void Set(int questId)
    {
        // questId must be present in the account's DailyQuests, because the result is used without
        // a null check.
        var quest = Account.account.DailyQuests.Find(i => i.ID == questId);
        var questData = GameMetadata.DailyQuests[quest.ID];

        gameObject.SetId(questId);

        Title.SetText(questData.TitleId);
        Description.SetText("{0} <color=#aaddffff>({1}/{2})</color>", 0,
            Localization.GetString(questData.DescriptionId),
            quest.Progress,
            questData.TargetValue);

        // Progress at or above the target counts as complete, so 5 of 5 shows the collect view.
        if (quest.Progress >= questData.TargetValue)
        {
            Completed.enabled = true;
            RewardContainer.SetActive(false);
            CollectContainer.SetActive(true);
            RefreshButton.gameObject.SetActive(false);
            CollectButton.SetId(questId);
            
            CollectReward.SetText("+{0}", 0, questData.RewardValue);
        }
        else
        {
            Completed.enabled = false;

            CollectContainer.SetActive(false);
            RewardContainer.SetActive(true);
            
            Reward.SetText("+{0}", 0, questData.RewardValue);

            // The elapsed hours must be strictly greater than the cooldown, so at exactly the
            // cooldown the refresh button stays hidden.
            if ((ServerTime.Now - quest.ActivationTime).TotalHours > DailyQuest.RecycleCooldown.TotalHours)
            {
                RefreshButton.gameObject.SetActive(true);
                RefreshButton.SetId(questId);
            }
            else
            {
                RefreshButton.gameObject.SetActive(false);
            }
        }
    }

    public void SetTapped()
    {
        RefreshButton.gameObject.SetActive(false);
        CollectButton.gameObject.SetActive(false);
    }
}
