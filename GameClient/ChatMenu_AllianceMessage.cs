/*
 * Fills one alliance chat row with the sender name, text and timestamp. Names end with a colon,
 * and the local player's own messages get their name wrapped in a colour tag.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ChatMenu_AllianceMessage : MonoBehaviour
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

        if (message.SourceId == Account.AccountID)
        {
            User.SetText("<color=#ccffccff>{0}</color>:", message.SourceNameLanguageId, message.SourceName);
        }
        else
        {
            User.SetText("{0}:", message.SourceNameLanguageId, message.SourceName);
        }

        Timestamp.SetText(DataUtils.AutoConvertTimeToDate(message.Timestamp));
        Message.SetText(message.Message, message.MessageLanguageId);
    }
}
