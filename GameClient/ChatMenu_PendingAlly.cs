/*
 * Lists one pending alliance applicant and, when pressed, opens the confirmation dialogue for that
 * request unless the local player's alliance rank is MEMBER.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ChatMenu_PendingAlly : MonoBehaviour
{
    public LocalizedText Name;

    private AlliancePendingMemberData member;

    public void Set(AlliancePendingMemberData data)
    {
        if (data == null) { return; }

        member = data;

        Name.SetText(member.Name, member.NameLanguageId);
    }

    public void OnPress()
    {
        if (Account.Alliance.Members[Account.AccountID].Rank == AllianceRanks.MEMBER) { return; }
        ModalConfirmAllianceMembershipRequest.Show(member);
    }
}
