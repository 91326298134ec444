/*
 * Shows one leaderboard row for an alliance: its rank as "#n", its name, its trophies and its
 * flag. Set keeps the data, puts the alliance id in the inherited _ID field and, if the parent has
 * an ordered grid, asks it to reposition its children. A null alliance leaves the row unchanged.
 */
using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Data;

public class iAllianceLeaderboardItem : iButton {
	
	public UILabel Name;
	public UILabel Rank;
	public UILabel Trophies;
	public UISprite FlagPrimary;
	public UISprite FlagSecondary;
	public UISprite FlagTertiary;
	
	// Data
	private AllianceListData data;
#region Methods
	public void Set(AllianceListData alliance) {
		if (alliance == null) {
			return;
		}
		
		// Set Data
		data = alliance;
		
		// Properities
		_ID = alliance.AllianceId;
		Name.text = alliance.Name;
		Rank.text = string.Format("#{0}", alliance.Rank);
		Trophies.text = alliance.Trophies.ToString();
		
		// Flag
		DisplayUtils.SetAllianceFlag(alliance.FlagData, FlagPrimary, FlagSecondary, FlagTertiary);
		
		// Update Grid
		nui_AutoSizedGridOrdered grid = transform.parent.GetComponent<nui_AutoSizedGridOrdered>();
		if(grid != null){
			grid.repositionNow = true;
		}
	}
#endregion
}
