/*
 * Fills one achievement row from the achievement definition in GameMetadata and the player's
 * progress from Account. Set picks the rank to describe and expands placeholders in the
 * description. It fills up to three stars by how many ranks have been rewarded. It then chooses
 * one of three states: every reward collected, a reward ready to collect, or still in progress.
 * Set returns early and changes nothing when the id is unknown or either record is null.
 */
using UnityEngine;

public class iAchievement : MonoBehaviour {
	
	public UILabel Name;
	public UILabel Description;
	public UILabel Reward_Collect;
	public UILabel Reward_Incomplete;
	public UILabel ProgressInfo;
	public UISprite Star1;
	public UISprite Star2;
	public UISprite Star3;
	public UISlider ProgressBar;
	public GameObject Status_Collect;
	public GameObject Status_Complete;
	public GameObject Status_Incomplete;
	
	private iButton collectButton;
	
	/// <summary>
	/// Set the specified id.
	/// </summary>
	/// <param name='id'> Id.  </param>
	public void Set(int id) {
		// Make sure the Achievement exists
		if (!GameMetadata.Achievements.ContainsKey(id))  {
			return;
		}
		TorlaNex.MightAndMayhem.Client.Data.Achievement achievement = GameMetadata.Achievements[id];
		TorlaNex.MightAndMayhem.Client.Data.AchievementData achievementData = Account.GetAchievementData(id);
		if(achievement == null || achievementData == null) {
			return;
		}
		
		// Set the name
		Name.text = achievement.Name;
		
		// Set the description
		int rank = achievementData.Rewarded;
		// Rewarded counts collected ranks and doubles as the index of the next rank; past the end
		// it is clamped to the last rank, e.g. 3 ranks and Rewarded 3 gives rank 2.
		if (achievementData.Rewarded >= achievement.Ranks.Length) {
			rank = achievement.Ranks.Length - 1;
		}
		string description = achievement.Description.Replace("[x]", achievement.Ranks[rank].ToString());
		// Plural suffixes follow the chosen rank's target: a target of 1 yields "y" and an empty
		// suffix, any other target yields "ies" and "s".
		description = description.Replace("[ies]", achievement.Ranks[rank] == 1 ? "y" : "ies");
		description = description.Replace("[s]", achievement.Ranks[rank] == 1 ? string.Empty : "s");
		description = description.Replace("[gold]", DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gold));
		description = description.Replace("[star]", "₄");
		description = description.Replace("[trophy]", "₉");
		// Mode tokens include their digit, so "2[mode]" is replaced as a whole by "Heroic" and a
		// bare "[mode]" is left untouched.
		description = description.Replace("1[mode]", "Normal");
		description = description.Replace("2[mode]", "Heroic");
		description = description.Replace("3[mode]", "Champion");
		Description.text = description;
		
		// Which stars to enable
		Star1.spriteName = achievementData.Rewarded > 0 ? "star" : "star_empty";
		Star2.spriteName = achievementData.Rewarded > 1 ? "star" : "star_empty";
		Star3.spriteName = achievementData.Rewarded > 2 ? "star" : "star_empty";
		
		// Set the display status
		if (achievementData.Rewarded >= achievement.Rewards.Length) {
			// Completed
			Status_Complete.SetActive(true);
			Status_Collect.SetActive(false);
			Status_Incomplete.SetActive(false);
			
			// Set Text
			ProgressInfo.text = "Complete!";
			ProgressBar.sliderValue = 1f;
		} else if (achievementData.Rank > achievementData.Rewarded) {
			// Waiting for collect
			Status_Complete.SetActive(false);
			Status_Collect.SetActive(true);
			Status_Incomplete.SetActive(false);
			
			// Set Text
			Reward_Collect.text = "+" + achievement.Rewards[achievementData.Rewarded].ToString();
			ProgressInfo.text = "Complete!";
			ProgressBar.sliderValue = 1f;

			// Set the button
			collectButton = GetComponentInChildren<iButton>();
			if (collectButton != null) {
				collectButton._TYPE = "node";
				collectButton._ID = id;
			}
		} else {
			// Incomplete
			Status_Complete.SetActive(false);
			Status_Collect.SetActive(false);
			Status_Incomplete.SetActive(true);
			
			// Set Info
			Reward_Incomplete.text = "+" + achievement.Rewards[achievementData.Rewarded].ToString();
			// Progress is shown against the chosen rank's target, e.g. Progress 40 with target 100
			// shows "40 / 100" and fills the bar to 0.4.
			ProgressInfo.text = achievementData.Progress.ToString() + " / " + achievement.Ranks[rank].ToString();
			ProgressBar.sliderValue = (float)achievementData.Progress / (float)achievement.Ranks[rank];
		}
	}
}
