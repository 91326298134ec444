/*
 * Renders a chat line whose message embeds a character name, and shows that character's tooltip
 * when pressed. Set keeps the message's SourceId as the character ID, and OnPress uses it to look
 * the character up again.
 */
using System;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ChatMenu_CharacterLinkMessage : MonoBehaviour
{
    public LocalizedText Timestamp;
    public LocalizedText User;
    public LocalizedText PreMessage;
    public LocalizedText LinkMessage;
    public LocalizedText PostMessage;

    private int characterId;

    public void Set(ChatMessage message)
    {
        if (message == null) { return; }

        characterId = message.SourceId;

        User.SetText(message.SourceName, message.SourceNameLanguageId);

        // The localized template is cut at '@', so "A@B" puts "A" before the link and "B" after
        // it, and further pieces are ignored.
        string[] components = Localization.GetString(message.MessageLanguageId).Split('@');

        Timestamp.SetText(DataUtils.AutoConvertTimeToDate(message.Timestamp));
        if (components.Length > 0) { PreMessage.SetText(components[0]); }
        if (components.Length > 1) { PostMessage.SetText(components[1]); }

        if (GameMetadata.Characters.ContainsKey(characterId))
        {
            var character = GameMetadata.Characters[characterId];
            // Rarity 2 selects name variant 2, and every other rarity uses variant 1.
            LinkMessage.SetText(character.GetName(character.Rarity == 2 ? 2 : 1));
        }
    }

    public void OnPress()
    {
        var character = GameMetadata.Characters[characterId];
        // Casting to Vector4 gives w of 0, so the 50 right, 15 down offset turns with the link's
        // rotation and scale but not its position.
        var tipOffset = (Vector3)(LinkMessage.cachedTransform.localToWorldMatrix * (Vector4)new Vector3(50f, -15f, 0f));

        Tooltip.Show(LinkMessage.cachedTransform.position + tipOffset, Localization.GetString(character.GetFlavor(character.Rarity == 2 ? 2 : 1)), Localization.GetString(character.GetName(character.Rarity == 2 ? 2 : 1)), " ", " ");
        SoundManager.ExecuteSoundEvent("OnMenuToggled");
    }
}
