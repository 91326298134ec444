/*
 * Renders a chat line embedding an item link, and shows the item's tooltip when pressed. The
 * message's SourceId is read as the item ID, and the localized template is split on '@' into the
 * text before and after the link.
 */
using System;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ChatMenu_ItemLinkMessage : MonoBehaviour
{
    public LocalizedText Timestamp;
    public LocalizedText User;
    public LocalizedText PreMessage;
    public LocalizedText LinkMessage;
    public LocalizedText PostMessage;

    private int itemId;

    public void Set(ChatMessage message)
    {
        if(message == null) { return; }

        itemId = message.SourceId;

        User.SetText(message.SourceName, message.SourceNameLanguageId);

        string[] components = Localization.GetString(message.MessageLanguageId).Split('@');

        Timestamp.SetText(DataUtils.AutoConvertTimeToDate(message.Timestamp));
        if(components.Length > 0) { PreMessage.SetText(components[0]); }
        if(components.Length > 1) { PostMessage.SetText(components[1]); }

        if(GameMetadata.Items.ContainsKey(itemId))
        {
            var item = GameMetadata.Items[itemId];
            // The link reads quality icon, space, item name and a trailing space, and an item
            // missing from GameMetadata leaves the link text unchanged.
            LinkMessage.SetText("{0} {1} ", 0, LogCharacters.GetQualityIcon(item.Quality), Localization.GetString(item.NameId));
        }
    }

    public void OnPress()
    {
        // With w of 0, the local offset of 50 right and 15 down is only rotated and scaled, so the
        // tooltip sits beside the link.
        var tipOffset = (Vector3)(LinkMessage.cachedTransform.localToWorldMatrix * (Vector4)new Vector3(50f, -15f, 0f));

        Tooltip.ShowItemTooltip(itemId, LinkMessage.cachedTransform.position + tipOffset);
        SoundManager.ExecuteSoundEvent("OnMenuToggled");
    }
}
