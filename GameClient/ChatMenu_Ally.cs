/*
 * Represents one alliance member in the chat member list. Set stores the member and shows the
 * name, the rank text and an online indicator. OnPress builds a context menu whose options depend
 * on whether the row is the local player, whether a battle is running and how the two ranks
 * compare. Every option except a duel request opens a confirm/cancel alert, and only the confirm
 * handler sends the matching GameOperations request for the stored member.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections.Generic;
using TorlaNex;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine.UI;

public class ChatMenu_Ally : MonoBehaviour
{
    public LocalizedText Name;
    public LocalizedText Info;
    public Image Status;
    public Transform ContextMenu;

    private AllianceMemberData member = null;

    public void Set(AllianceMemberData data)
    {
        if (data == null)
        {
            return;
        }

        member = data;

        Name.SetText(member.Name, member.NameLanguageId);
        Info.SetText(member.GetLocalizationKeyForRank());

        Status.enabled = data.IsOnline;
    }

    public void OnPress()
    {
        // OnPress reads member without a null check, so it expects Set to have run with non-null
        // data first.
        List<iContextMenuData> menuOptions = new List<iContextMenuData>();

        // If this member is me.
        if (member.AccountId == Account.AccountID)
        {
            menuOptions.Add(new iContextMenuData(Localization.GetString(2226), LeaveAlliancePressed, iContextMenuData.Types.Negative));
        }
        else
        {
            // Request Battle Facility battle against this member
            if (BattleManager.Instance == null)
            {
                // The duel option is offered only when BattleManager.Instance is null.
                menuOptions.Add(new iContextMenuData(Localization.GetString(2227), RequestDuelPressed, iContextMenuData.Types.Positive));
            }

            // Management options need this member's rank value to be strictly below the local
            // player's, which is looked up in Account.Alliance.Members by the local account ID;
            // equal ranks get none.
            if (member.Rank < Account.Alliance.Members[Account.AccountID].Rank)
            {
                menuOptions.Add(new iContextMenuData(Localization.GetString(2228), PromoteMemberPressed, iContextMenuData.Types.Positive));

                // Demotion is offered only for officers.
                if (member.Rank == AllianceRanks.Officer)
                {
                    menuOptions.Add(new iContextMenuData(Localization.GetString(2229), DemoteMemberPressed, iContextMenuData.Types.Negative));
                }

                menuOptions.Add(new iContextMenuData(Localization.GetString(2230), KickMemberPressed, iContextMenuData.Types.Negative));
            }
        }

        // The menu is skipped when no option applies, for example for another member of equal or
        // higher rank while a battle manager exists.
        if (menuOptions.Count > 0)
        {
            iContextMenu.Show((Vector2)ContextMenu.position, null, menuOptions.ToArray(), OnContextMenuDismissed);
        }
    }

    private void RequestDuelPressed(object target)
    {
        if (member == null)
        {
            return;
        }

        // An offline member gets an alert instead of a request, and the chat menu stays open.
        if (!member.IsOnline)
        {
            ModalAlert.ShowAlert(Localization.GetString(3325), Localization.GetString(3324));
            return;
        }

        // The request carries both sides' IDs, names and name language IDs, and starts in the
        // Invitation state.
        GameOperations.RequestDuel(new DuelRequestModel()
        {
            DuelStatus = DuelStates.Invitation,
            SourceID = Account.AccountID,
            SourceName = Account.DisplayName,
            SourceLanguageId = Account.DisplayNameLanguageId,
            TargetID = member.AccountId,
            TargetName = member.Name,
            TargetLanguageId = member.NameLanguageId
        });

        // Close the chat menu
        ChatMenu.Hide();
    }

    private void OnContextMenuDismissed()
    {

    }

    private void LeaveAlliancePressed(object target)
    {
        Dictionary<string, System.Action> buttons = new Dictionary<string, System.Action>();
        buttons.Add(Localization.GetString(Localization.CommonStrings.Confirm), OnLeaveAllianceConfirmed);
        // Cancel maps to a null action, so dismissing the alert does nothing.
        buttons.Add(Localization.GetString(Localization.CommonStrings.Cancel), null);
        ModalAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.Are_you_sure), Localization.GetString(2234), buttons);
    }

    private void OnLeaveAllianceConfirmed()
    {
        // This acts on the local account, so unlike the other handlers it needs no stored member.
        GameOperations.RequestLeaveAlliance();
    }

    private void PromoteMemberPressed(object target)
    {
        if (member == null)
        {
            return;
        }

        Dictionary<string, System.Action> buttons = new Dictionary<string, System.Action>();
        buttons.Add(Localization.GetString(Localization.CommonStrings.Confirm), OnPromoteConfirmed);
        buttons.Add(Localization.GetString(Localization.CommonStrings.Cancel), null);

        // A leader promoting an officer gets a different confirmation text from every other
        // promotion.
        if (Account.Alliance.Members[Account.AccountID].Rank == AllianceRanks.Leader && member.Rank == AllianceRanks.Officer)
        {
            ModalAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.Are_you_sure), Localization.GetString(2235), buttons);
        }
        else
        {
            ModalAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.Are_you_sure), Localization.GetString(2236), buttons);
        }
    }

    private void OnPromoteConfirmed()
    {
        if (member == null)
        {
            return;
        }

        // The confirm handlers check member again because they run later, when the alert is
        // answered.
        GameOperations.RequestPromoteAllianceMember(member.AccountId);
    }

    private void DemoteMemberPressed(object target)
    {
        if (member == null)
        {
            return;
        }

        Dictionary<string, System.Action> buttons = new Dictionary<string, System.Action>();
        buttons.Add(Localization.GetString(Localization.CommonStrings.Confirm), OnDemoteConfirmed);
        buttons.Add(Localization.GetString(Localization.CommonStrings.Cancel), null);
        ModalAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.Are_you_sure), Localization.GetString(2237), buttons);
    }

    private void OnDemoteConfirmed()
    {
        if (member == null)
        {
            return;
        }

        GameOperations.RequestDemoteAllianceMember(member.AccountId);
    }

    private void KickMemberPressed(object target)
    {
        if (member == null)
        {
            return;
        }

        Dictionary<string, System.Action> buttons = new Dictionary<string, System.Action>();
        buttons.Add(Localization.GetString(Localization.CommonStrings.Confirm), OnKickConfirmed);
        buttons.Add(Localization.GetString(Localization.CommonStrings.Cancel), null);
        ModalAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.Are_you_sure), Localization.GetString(2238), buttons);
    }

    private void OnKickConfirmed()
    {
        if (member == null)
        {
            return;
        }

        GameOperations.RequestKickAllianceMember(member.AccountId);
    }
}
