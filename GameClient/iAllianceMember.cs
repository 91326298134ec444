using UnityEngine;

using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Roster row for one alliance member; a tap opens Leave on your own row, or Promote, Demote and
/// Kick on lower-ranked members.
/// </summary>
public class iAllianceMember : iButton {
	
	public UILabel Name;
	public Transform ContextBox;
	
	// Data
	private AllianceMemberData member;
	
	// For context menus
	private System.DateTime onTapTime;
	
#region Methods

	public void Set(AllianceMemberData data) {
		if (data == null) {
			return;
		}
		
		// Set Data
		member = data;
		
		// A rank other than these three leaves the name label unchanged.
		switch(member.Rank) {
		case AllianceRanks.Leader:
			Name.text = string.Format("[ff55ff]₄[ffffff] {0}", member.Name);
			break;
		case AllianceRanks.Captain:
			Name.text = string.Format("₄ {0}", member.Name);
			break;
		case AllianceRanks.Member:
			Name.text = string.Format(" {0}", member.Name);
			break;
		}
		
		Debug.Log(string.Format("Adding Member: {0} <{1}>", member.Name, member.AccountId));
		
		// Update Grid
		nui_AutoSizedGridOrdered grid = transform.parent.GetComponent<nui_AutoSizedGridOrdered>();
		if(grid != null){
			grid.repositionNow = true;
		}
	}

#endregion

#region Mouse Events
	/// <summary>
	/// Triggers when the button is pressed.
	/// </summary>
	/// <param name='isPressed'>
	/// Whether the button is pressed.
	/// </param>
	public override void OnPress(bool isPressed) {
		if(isPressed) {
			onTapTime = ServerTime.Now;
		} else {
			// Check for tap vs hol
			if((ServerTime.Now - onTapTime).TotalSeconds > 0.20f) {
				return;
			}
			
			// See if the player is yourself
			if(member.AccountId == Account.AccountID) {
				iContextMenu.Show(ContextBox.position, null, new iContextMenuData[]{ new iContextMenuData("Leave", LeaveAlliancePressed, iContextMenuData.Types.Negative) }, OnContextMenuDismissed);
			} else if(member.Rank < Account.Alliance.Members[Account.AccountID].Rank) {
				iContextMenu.Show(ContextBox.position, null, new iContextMenuData[]{ 
					new iContextMenuData("Promote", PromoteMemberPressed, iContextMenuData.Types.Positive), 
					new iContextMenuData("Demote", DemoteMemberPressed, iContextMenuData.Types.Negative),
					new iContextMenuData("Kick", KickMemberPressed, iContextMenuData.Types.Negative)
				}, OnContextMenuDismissed);
			}
		}
	}
#endregion

#region Context Menu Methods
	/// <summary>
	/// Triggers when the ContextMenu is dismissed/
	/// </summary>
	private void OnContextMenuDismissed() {
		
	}
	
	/// <summary>
	/// Triggers when the leave alliance context button is pressed.
	/// </summary>
	private void LeaveAlliancePressed(object target) {
		Dictionary<string, System.Action> buttons = new Dictionary<string, System.Action>();
		buttons.Add("Confirm", OnLeaveAllianceConfirmed);
		// "Cancel" has no handler, so it only closes the alert.
		buttons.Add("Cancel", null);
		iAlert.ShowAlert("Are you sure?", "Are you sure you want to leave the alliance?", buttons);
	}

	/// <summary>
	/// Triggers when the Leaving the alliance is confirmed.
	/// </summary>
	private void OnLeaveAllianceConfirmed() {
		GameOperations.RequestLeaveAlliance();
	}

	/// <summary>
	/// Triggers when the promote member context button is pressed.
	/// </summary>
	private void PromoteMemberPressed(object target) {
		Dictionary<string, System.Action> buttons = new Dictionary<string, System.Action>();
		buttons.Add("Confirm", OnPromoteConfirmed);
		buttons.Add("Cancel", null);
		
		// A leader promoting a captain hands over leadership, so the warning says the leader
		// becomes a Captain.
		if (Account.Alliance.Members[Account.AccountID].Rank == AllianceRanks.Leader && member.Rank == AllianceRanks.Captain) {
			iAlert.ShowAlert("Are you sure?", string.Format("Do you want to promote {0} to Alliance Leader? This will revoke your leadership status and you will become a Captain.", member.Name), buttons);
		} else {
			iAlert.ShowAlert("Are you sure?", string.Format("Do you want to promote {0} to Captain? This will allow {0} to begin raids and make purchases with alliance currency.", member.Name), buttons);
		}
	}

	/// <summary>
	/// Triggers when the Promoting a member has been confirmed.
	/// </summary>
	private void OnPromoteConfirmed() {
		GameOperations.RequestPromoteAllianceMember(member.AccountId);
	}

	/// <summary>
	/// Triggers when the demote member context button is pressed.
	/// </summary>
	private void DemoteMemberPressed(object target) {
		Dictionary<string, System.Action> buttons = new Dictionary<string, System.Action>();
		buttons.Add("Confirm", OnDemoteConfirmed);
		buttons.Add("Cancel", null);
		
		iAlert.ShowAlert("Are you sure?", string.Format("Do you want to demote {0} to Member? This will revoke all of {0}'s Captain privileges.", member.Name), buttons);
	}

	/// <summary>
	/// Triggers when the Demote has been confirmed.
	/// </summary>
	private void OnDemoteConfirmed() {
		GameOperations.RequestDemoteAllianceMember(member.AccountId);
	}
	
	/// <summary>
	/// Triggers when the kick member context button is pressed.
	/// </summary>
	private void KickMemberPressed(object target) {
		Dictionary<string, System.Action> buttons = new Dictionary<string, System.Action>();
		buttons.Add("Confirm", OnKickConfirmed);
		buttons.Add("Cancel", null);
		
		iAlert.ShowAlert("Are you sure?", string.Format("Do you want to kick {0} out of the alliance?", member.Name), buttons);
	}

	/// <summary>
	/// Triggers when the Kicking a member has been confirmed.
	/// </summary>
	private void OnKickConfirmed() {
		GameOperations.RequestKickAllianceMember(member.AccountId);
	}
#endregion
}
