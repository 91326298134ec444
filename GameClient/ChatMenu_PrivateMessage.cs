/*
 * Shows one private message with the sender's name, pale green for the local player, then the text
 * and a dimmed timestamp in parentheses.
 */
using System;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.Social.Models;

public class ChatMenu_PrivateMessage : MonoBehaviour
{
    public LocalizedText User;
    public LocalizedText Message;
    public LocalizedText Timestamp;

    public void Set(GameMessage message)
    {
        if(message == null) { return; }

        if(message.SourceId == Account.AccountID)
        {
            // Only the part of the name before the first '#' is shown, so "Name#12" displays as
            // "Name".
            User.SetText("<color=#ccffccff>{0}</color>:", message.SourceNameLanguageId, message.SourceName.Split('#')[0]);
        }
        else
        {
            User.SetText("{0}:", message.SourceNameLanguageId, message.SourceName.Split('#')[0]);
        }

        Message.SetText("{0} <color=#ffffff66>({1})</color>", message.MessageLanguageId, message.Message, DataUtils.AutoConvertTimeToDate(message.Timestamp));
    }
}
