/*
 * Fills one player row on the leaderboard with name, trophies, dense rank and battle flag; null
 * data leaves the row unchanged.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class LeaderboardsMenu_PlayerNode : MonoBehaviour 
{
	#region [ Unity UI To-Map ]
	public LocalizedText Name;
	public LocalizedText Rank;
	public LocalizedText Trophies;

	public UnityEngine.UI.RawImage BattleFlag;
	public UnityEngine.UI.Image Background;
	#endregion

	public void Set(LeaderboardAccountDataModel player)
	{
		if(player == null)
			return;

		Name.SetText(player.DisplayName, player.DisplayNameLanguageId);
		Trophies.SetText(player.Trophies.ToString());
		Rank.SetText("{0}.", player.DenseRank);

		DisplayUtils.SetBattleFlagIcon(player.ActiveBattleFlag, BattleFlag);

		// The local player's row gets a light green tint. Other rows show the background only for
		// odd Rank values, giving alternating stripes.
		if(player.AccountID == Account.AccountID)
			Background.color = new Color(0.86f, 1.0f, 0.89f, 0.8f);
		else
			Background.enabled = player.Rank % 2 == 1;
	}
}
