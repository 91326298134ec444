/*
 * Fills one trophy-rank row in the reward list: trophy range, rank icon and name, background tint,
 * and a reward icon with its claim state. The one-argument Set reuses the stored highlighted flag,
 * so a row can be refreshed without the caller tracking it. The claim controls depend on whether
 * the account already claimed the rank and whether its trophies meet the rank's requirement.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class LeaderboardsMenu_TrophyReward : MonoBehaviour 
{
	#region [ Unity UI To-Map ]
	public LocalizedText TrophyRequirement;
	public LocalizedText RankName;
	public UnityEngine.UI.RawImage RankIcon;
	public UnityEngine.UI.Image RewardIcon;
	public UnityEngine.UI.Image Background;

	public GameObject RewardText;
	public GameObject ClaimReward;
	public GameObject ClaimComplete;
	#endregion

	/// <summary>
	/// Holds the last highlight passed in, which the one-argument Set reuses.
	/// </summary>
	[HideInInspector]
	public bool highlighted = false;

	public void Set(int rank)
	{
		Set(rank, highlighted);
	}

	public void Set(int rank, bool highlight)
	{
		gameObject.SetId(rank);

		highlighted = highlight;

		// Below the top rank, the range ends one short of the next rank's requirement:
		// requirements 100 and 200 show "100 - 199". The top rank shows an open range such as
		// "100+".
		if(rank < ArenaTournament.MaxTrophyRank)
			TrophyRequirement.SetText("{0} - {1}", 0, ArenaTournament.GetTrophyRankRequirement(rank), ArenaTournament.GetTrophyRankRequirement(rank + 1) - 1);
		else
			TrophyRequirement.SetText("{0}+", 0, ArenaTournament.GetTrophyRankRequirement(rank));

		DisplayUtils.SetDraftRankIcon_ByRank(rank, RankIcon, visible:true);
		RankIcon.transform.localScale = new Vector3(0.65f, 0.65f, 1);

		RankName.SetText (GetRankName(rank));

		RewardText.SetActive (rank > 1);
		// The account's current trophy rank gets a cyan tint, which overrides highlighting.
		// Otherwise highlighted rows are darker (0.25 alpha) than plain rows (0.1).
		Background.color = ArenaTournament.GetTrophyRank(Account.Trophies) == rank ? new Color(0.45f, 1, 1, 0.12f) : (highlight ? new Color(0,0,0,0.25f) : new Color(0,0,0,0.1f));

		// A rank with no reward hides the reward icon and both claim states.
		if(ArenaTournament.GetTrophyRankReward(rank) == ArenaTournamentRewardTypes.None)
		{
			ClaimReward.SetActive(false);
			ClaimComplete.SetActive(false);
			RewardIcon.gameObject.SetActive(false);
		}
		else
		{
			RewardIcon.gameObject.SetActive(true);
			RewardIcon.sprite = SpriteMap.GetSprite(string.Format("bTR{0}", rank));
			// There are three states. Already claimed shows the completed marker. Unclaimed with
			// too few trophies shows neither control. Unclaimed with enough trophies shows the
			// claim button.
			if (!Account.account.ArenaTournamentRewardsClaimed.Contains (rank))
			{
				if(Account.Trophies < ArenaTournament.GetTrophyRankRequirement(rank))
				{
					ClaimReward.SetActive (false);
					ClaimComplete.SetActive (false);
				}
				else
				{
					ClaimReward.SetActive (true);
					ClaimComplete.SetActive (false);
				}
			}
			else
			{
				ClaimReward.SetActive (false);
				ClaimComplete.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Gets the rank title.
	/// </summary>
	/// <returns>The rank name.</returns>
	/// <param name="rank">Rank.</param>
	public static int GetRankName(int rank)
	{
		// Ranks 1 to 6 map to rank-name language ids; any other rank returns 0.
		switch(rank)
		{
		case 1:
			return (int)LanguageIds.Rank_Novice;
		case 2:
			return (int)LanguageIds.Rank_Soldier;
		case 3:
			return (int)LanguageIds.Rank_Knight;
		case 4:
			return (int)LanguageIds.Rank_Baron;
		case 5:
			return (int)LanguageIds.Rank_Earl;
		case 6:
			return (int)LanguageIds.Rank_Duke;
		default:
			return 0;
		}
	}
}
