/*
 * Fills one account-event chat row with the sender name, the message text and a converted
 * timestamp, and does nothing when the message is null.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ChatMenu_AccountEventMessage : MonoBehaviour
{
    public LocalizedText User;
    public LocalizedText Message;
    public LocalizedText Timestamp;

    public void Set(ChatMessage message)
    {
        if (message == null)
        {
            return;
        }

        User.SetText(message.SourceName, message.SourceNameLanguageId);
        Message.SetText(message.Message, message.MessageLanguageId);
        Timestamp.SetText(DataUtils.AutoConvertTimeToDate(message.Timestamp));
    }
}
