/*
 * Fills one season reward row with its rank requirement, reward amount and a rank icon tint.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class LeaderboardsMenu_SeasonReward : MonoBehaviour 
{
	#region [ Unity UI To-Map ]
	public LocalizedText Requirement;
	public LocalizedText RewardText;
	public UnityEngine.UI.Image RankIcon;
	#endregion
	
	public void Set (int rank)
	{
		// The number shown is 100 minus the rank's requirement, so a requirement of 90 shows 10.
		Requirement.SetText (3245, 0, 100 - ArenaTournament.GetSeasonRankRequirement(rank));
		RewardText.SetText (ArenaTournament.GetSeasonRankReward(rank).ToString());
		// Ranks 3, 2 and 1 get gold, white and orange tints; any other rank keeps the icon's
		// current colour.
		switch(rank)
		{
		case 3:
			RankIcon.color = new Color(1, .85f, 0, 1);
			break;
		case 2:
			RankIcon.color = new Color(1, 1, 1, 1);
			break;
		case 1:
			RankIcon.color = new Color(1, .56f, 0, 1);
			break;
		}
	}
}
