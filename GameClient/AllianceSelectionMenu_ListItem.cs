/*
 * Shows one alliance in the selection list and offers a context action when tapped. Set stores the
 * data and labels the member count as pending, full or a count. Tapping hides the icon and opens
 * either a cancel option or a join option. Dismissing the menu restores the icon.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class AllianceSelectionMenu_ListItem : MonoBehaviour
{
    public LocalizedText Name;
    public LocalizedText Members;
    public LocalizedText Trophies;
    
    public Image Icon;
    public RawImage FlagPrimary;
    public RawImage FlagSecondary;
    public RawImage FlagTertiary;
    
    private AllianceListData data;

    public void Set(AllianceListData alliance)
    {
        // Null input leaves the row and its cached data unchanged.
        if (alliance == null)
            return;

        data = alliance;
        
        Name.SetText(alliance.Name, alliance.NameLanguageId);

        // The pending check comes first, so an alliance the account has asked to join shows the
        // pending text even when it is full.
        if (alliance.AllianceId == Account.account.PendingAllianceId)
        {
            Members.SetText(1005);
        }
        else if (alliance.MemberCount >= AllianceData.MaxMembers)
        {
            Members.SetText(2282);

            // Icon may be unassigned, so it is checked before being hidden for a full alliance.
            if (Icon != null)
            {
                Icon.SetAlpha(0.0f);
            }
        }
        else
        {
            Members.SetText(2283, 0, alliance.MemberCount, AllianceData.MaxMembers);
        }
        
        Trophies.SetText(alliance.Trophies.ToString());
        
        DisplayUtils.SetAllianceFlag(alliance.FlagData, FlagPrimary, FlagSecondary, FlagTertiary);
    }

    public void OnTapped()
    {
        Icon.SetAlpha(0.0f);
        
        // A pending request to any alliance offers only Cancel. A full alliance with nothing
        // pending opens no menu, so the icon stays hidden.
        if (Account.account.PendingAllianceId > 0)
        {
            iContextMenu.Show(Icon.transform.position, null, 
                new []
                {
                    new iContextMenuData(Localization.GetString(157), OnCancelPressed, iContextMenuData.Types.Negative)
                }, OnContextMenuDismissed);
        }
        else if (data.MemberCount < AllianceData.MaxMembers)
        {
            iContextMenu.Show(Icon.transform.position, null, 
                new []
                {
                    new iContextMenuData(Localization.GetString(79), OnJoinPressed, iContextMenuData.Types.Positive)
                }, OnContextMenuDismissed);
        }
    }

    void OnContextMenuDismissed()
    {
        if (Icon != null)
        {
            Icon.SetAlpha(1.0f);
        }
    }

    void OnCancelPressed(object target)
    {
        GameOperations.RequestCancelAllianceMembershipRequest();
    }
    
    void OnJoinPressed(object target)
    {
        ModalRequestAllianceMembership.Show(data);
    }
}
