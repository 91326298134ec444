/*
 * Shows one pending alliance applicant as a list row; a short tap opens the membership
 * confirmation for that applicant unless the viewer's own rank is Member.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class iPendingAllianceMember : iButton
{
	public UILabel Name;
	public Transform ContextBox;

	private AlliancePendingMemberData member;
	private DateTime onTapTime;

	public void Set (AlliancePendingMemberData data)
	{
		if (data == null) {
			return;
		}

		this.member = data;
		
		this.Name.text = string.Format (" {0}", this.member.Name);

		nui_AutoSizedGridOrdered nu = base.transform.parent.GetComponent<nui_AutoSizedGridOrdered> ();

		if (nu != null) {
			nu.repositionNow = true;
		}
	}

	public override void OnPress (bool isPressed)
	{
		if (isPressed) {
			this.onTapTime = ServerTime.Now;
		} else {
			// A release more than 0.2 s after the press is not treated as a tap.
			if ((ServerTime.Now - this.onTapTime).TotalSeconds > 0.2f) {
				return;
			}

			if (Account.Alliance.Members[Account.AccountID].Rank == TorlaNex.MightAndMayhem.Client.Data.AllianceRanks.Member) {
				return;
			}

			ModalConfirmAllianceMembershipRequest.Show (member);
		}
	}
}
