/*
 * Classifies a friendship relation; values start at 1, so a default of 0 matches no member.
 */
namespace TorlaNex.Accounts.Models
{
    public enum FriendshipTypes
    {
        Friend = 1,
        Ignored = 2,
        Pending = 3,
        PendingSource = 4,
        SocialFriend = 5
    }
}
