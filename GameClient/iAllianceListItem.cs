using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Alliance search row; a quick tap opens a Join or Cancel menu next to the icon.
/// </summary>
public class iAllianceListItem : iButton {
	
	public UILabel Name;
	public UILabel Members;
	public UILabel Trophies;
	public UISprite Icon;
	public UISprite FlagPrimary;
	public UISprite FlagSecondary;
	public UISprite FlagTertiary;
	
	// Data
	private AllianceListData data;
	
	// For context menus
	private System.DateTime onTapTime;
	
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
		
		// if this alliance was requested to join
		if(alliance.AllianceId == Account.account.PendingAllianceId) {
			// The "[99ff99]" prefix is an NGUI color tag.
			Members.text = "[99ff99]Awaiting Response";
		} else {
			Members.text = string.Format("Members: {0} / {1}", alliance.MemberCount, AllianceData.MaxMembers);
		}
		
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
	
#region Mouse Events
	/// <summary>
	/// Triggers when the button is pressed.
	/// </summary>
	/// <param name='isPressed'>
	/// Whether the button is pressed.
	/// </param>
	public override void OnPress(bool isPressed) {
		if(isPressed) {
			// Taken from ServerTime, so the tap length is measured on that clock.
			onTapTime = ServerTime.Now;
		} else {
			// Check for tap vs hol
			if((ServerTime.Now - onTapTime).TotalSeconds > 0.20f) {
				return;
			}
			
			// Hide the Icon
			Icon.alpha = 0f;
			
			// Either display leave or join buttons
			if(Account.account.PendingAllianceId > 0) {
				iContextMenu.Show(Icon.cachedTransform.position, null, 
				                  new iContextMenuData[]{ new iContextMenuData("Cancel", OnCancelPressed, iContextMenuData.Types.Negative) },
				                  OnContextMenuDismissed);
			} else {
				iContextMenu.Show(Icon.cachedTransform.position, null, 
				                  new iContextMenuData[]{ new iContextMenuData("Join!", OnJoinPressed, iContextMenuData.Types.Positive) },
				                  OnContextMenuDismissed);
			}
		}
	}
#endregion
	
#region Context Menu Methods
	/// <summary>
	/// Triggers when the ContextMenu is dismissed/
	/// </summary>
	private void OnContextMenuDismissed() {
		if(Icon != null) {
			Icon.alpha = 1f;
		}
	}
	
	/// <summary>
	/// Triggers when the Cancel context button is pressed.
	/// </summary>
	private void OnCancelPressed(object target) {
		Icon.alpha = 1f;
		GameOperations.RequestCancelAllianceMembershipRequest();
	}
	
	/// <summary>
	/// Triggers when the Join context button is pressed.
	/// </summary>
	private void OnJoinPressed(object target) {
		Icon.alpha = 1f;
		ModalRequestAllianceMembership.Show(data);
	}
#endregion
}
