/*
 * Displays a system or game message as plain localized text, with Set overloaded for either type
 * and ignoring null.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.Social.Models;

public class ChatMenu_SystemMessage : MonoBehaviour
{
    public LocalizedText Message;

    public void Set(SystemMessage message)
    {
        if(message == null) { return; }

        Message.SetText(message.LocalizedMessage, message.LanguageId);
    }

    public void Set(GameMessage message)
    {
        if (message == null) { return; }

        Message.SetText(message.Message, message.MessageLanguageId);
    }
}
