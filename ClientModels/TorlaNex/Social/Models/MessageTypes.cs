/*
 * Integer codes for the kinds of inbox message, used by GameMessage.MessageType.
 */
namespace TorlaNex.Social.Models
{
    public enum MessageTypes : int
    {
        EXPIRED_LISTING = 1,
        COMPLETED_LISTING = 2,
        GIFTED_PORTAL = 3,
        EMAIL_VERIFIED = 4,
        FRIEND_REQUEST = 5,
        GM_MESSAGE = 6,
        CHAT_MESSAGE = 7,
        PRIVATE_MESSAGE = 8,
        SYSTEM_MESSAGE = 9,
        /// <summary>
        /// PrivateMessage and Private are aliases of value 8, so all three names compare equal.
        /// </summary>
        PrivateMessage = PRIVATE_MESSAGE,
        Private = PRIVATE_MESSAGE
    }
}
