/*
 * Enumerates message kinds, from market listings to chat and system messages; numbering starts at
 * 1, so 0 matches none.
 */
namespace TorlaNex.Accounts.Models
{
    public enum MessageTypes
    {
        EXPIRED_LISTING = 1,
        COMPLETED_LISTING = 2,
        GIFTED_PORTAL = 3,
        EMAIL_VERIFIED = 4,
        FRIEND_REQUEST = 5,
        GM_MESSAGE = 6,
        CHAT_MESSAGE = 7,
        PRIVATE_MESSAGE = 8,
        SYSTEM_MESSAGE = 9
    }
}
