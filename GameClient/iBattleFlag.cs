using UnityEngine;
using TorlaNex.AppUtilities;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

using BattleFlag		= TorlaNex.MightAndMayhem.Client.Data.BattleFlag;

public class iBattleFlag : iButton 
{
	#region UI References

	/// <summary>
	/// The name of item
	/// </summary>
	public UILabel Name;
	
	/// <summary>
	/// The description.
	/// </summary>
	public UILabel Description;
	
	/// <summary>
	/// The icon.
	/// </summary>
	public UISprite Icon;
	
	/// <summary>
	/// The starburst selection indicator
	/// </summary>
	public UISprite 	Starburst;

	#endregion

	/// <summary>
	/// Set the member values to display for this item
	/// </summary>
	/// <param name="id">Battle flag identifier.</param>
	public void Set(int id)
	{
		if (!GameMetadata.BattleFlags.ContainsKey(id))
		{
			// Unknown ids leave the previous labels and icon unchanged.
			DisplayUtils.LogError("iShopBattleFlag.Set : Invalid BattleFlag ID [" + id.ToString() + "]");
			return;
		}

		BattleFlag battleFlagData = GameMetadata.BattleFlags[id];

		Name.text = battleFlagData.Name;
		// An empty description shows "Default Flag" instead; a null one does not match and is used
		// as is.
		Description.text = battleFlagData.Description == string.Empty? "Default Flag" : battleFlagData.Description;
		DisplayUtils.SetBattleFlagIcon(battleFlagData.BattleFlagID, Icon);
	}
}
