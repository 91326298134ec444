/*
 * Tracks the state of a duel request; the later names alias the first six values, so Invitation,
 * Requested, Waiting and Pending all equal PENDING, which is zero.
 */
namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
	public enum DuelStates
	{
	    PENDING,ACCEPTED,REJECTED_TARGETDECLINED,REJECTED_TARGETINBATTLE,REJECTED_TARGETOFFLINE,COMPLETED,
	    Invitation = PENDING,
	    Requested = PENDING,
	    Waiting = PENDING,
	    Pending = PENDING,
	    Rejected = REJECTED_TARGETDECLINED,
	    TargetInBattle = REJECTED_TARGETINBATTLE,
	    TargetOffline = REJECTED_TARGETOFFLINE
	}
}
