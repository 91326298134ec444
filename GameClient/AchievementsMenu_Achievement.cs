/*
 * Fills one achievement row for an id from GameMetadata.Achievements and
 * Account.GetAchievementData: name, description, three stars, reward text, progress and one of
 * three status panels. Set leaves the row untouched if the id is unknown or either lookup is null.
 * data.Rewarded picks the description index, the star count and the reward that is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsMenu_Achievement : MonoBehaviour
{

    public LocalizedText Name;
    public LocalizedText Description;

    public LocalizedText Reward_Collect;
    public LocalizedText Reward_Incomplete;

    public LocalizedText ProgressInfo;

    public Image Star1;
    public Image Star2;
    public Image Star3;

    public Slider ProgressBar;

    public GameObject Status_Collect;
    public GameObject Status_Complete;
    public GameObject Status_Incomplete;

    public void Set(int id)
    {
        if (!GameMetadata.Achievements.ContainsKey(id))
        {
            return;
        }

        var achievement = GameMetadata.Achievements[id];
        var data = Account.GetAchievementData(id);

        if (achievement == null || data == null)
        {
            return;
        }

        this.gameObject.SetId(id);

        Name.SetText(achievement.NameId);

        // Clamped to the last rank so a fully rewarded entry still has text: with 3 ranks and
        // Rewarded 3, index 2 is used.
        int descriptionIndex = data.Rewarded;
        if (data.Rewarded >= achievement.Ranks.Length)
        {
            descriptionIndex = achievement.Ranks.Length - 1;
        }
        Description.SetText(achievement.Descriptions[descriptionIndex]);
      
        // Star n fills when Rewarded exceeds n − 1, so Rewarded 2 shows two filled stars and one
        // empty.
        Star1.sprite = SpriteMap.GetSprite((data.Rewarded > 0) ? "star" : "star_empty");
        Star2.sprite = SpriteMap.GetSprite((data.Rewarded > 1) ? "star" : "star_empty");
        Star3.sprite = SpriteMap.GetSprite((data.Rewarded > 2) ? "star" : "star_empty");

        // The row is complete once Rewarded reaches the reward count. Otherwise, Rank above
        // Rewarded means a reward is ready to collect; in any other case the row shows progress
        // toward the current rank.
        if (data.Rewarded >= achievement.Rewards.Length)
        {
            this.Status_Complete.SetActive(true);
            this.Status_Collect.SetActive(false);
            this.Status_Incomplete.SetActive(false);
            ProgressInfo.SetText(9);
            ProgressBar.value = 1f;
        }
        else if (data.Rank > data.Rewarded)
        {
            this.Status_Complete.SetActive(false);
            this.Status_Collect.SetActive(true);
            this.Status_Incomplete.SetActive(false);
            Reward_Collect.SetText("+{0}", achievement.Rewards[data.Rewarded]);
            ProgressInfo.SetText(9);
            ProgressBar.value = 1f;
            this.gameObject.SetId(id);
        }
        else
        {
            this.Status_Complete.SetActive(false);
            this.Status_Collect.SetActive(false);
            this.Status_Incomplete.SetActive(true);
            Reward_Incomplete.SetText("+{0}", achievement.Rewards[data.Rewarded]);
            ProgressInfo.SetText("{0}/{1}", data.Progress, achievement.Ranks[descriptionIndex]);
            // The float casts keep the fraction: Progress 30 of a 100 target gives 0.3 instead of
            // integer 0.
            ProgressBar.value = (float)data.Progress / (float)achievement.Ranks[descriptionIndex];
        }
    }
}
