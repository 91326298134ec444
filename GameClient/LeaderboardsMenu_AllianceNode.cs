/*
 * Fills one alliance row on the leaderboard with name, dense rank, trophies and three flag layers;
 * null data leaves the row unchanged.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class LeaderboardsMenu_AllianceNode : MonoBehaviour 
{
	#region [ Unity UI To-Map ]
	public LocalizedText Name;
	public LocalizedText Rank;
	public LocalizedText Trophies;
	public UnityEngine.UI.RawImage FlagPrimary;
	public UnityEngine.UI.RawImage FlagSecondary;
	public UnityEngine.UI.RawImage FlagTertiary;
	public UnityEngine.UI.Image Background;
	#endregion

	public void Set(AllianceListData alliance)
	{
		if(alliance == null)
			return;

		Name.SetText(alliance.Name, alliance.NameLanguageId);
		Rank.SetText("{0}.", alliance.DenseRank);
		Trophies.SetText(alliance.Trophies.ToString());
		// Rank, not DenseRank, picks the stripe: odd ranks get a 0.1 alpha tint and even ranks are
		// transparent, so rows alternate.
		DisplayUtils.SetAlpha(Background, alliance.Rank % 2 == 0 ? 0 : 0.1f);

		DisplayUtils.SetAllianceFlag(alliance.FlagData, FlagPrimary, FlagSecondary, FlagTertiary);
	}
}
