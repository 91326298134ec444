using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Announces the elite linked to a non-elite character at max evolution. Any button press closes
/// it.
/// </summary>
public class ModalUnlockedElite : iManager 
{
    public UISprite Banner;
    public UILabel Name;
    public UILabel Description;
    public UILabel DescriptionTitle;

    private static CharacterData CurrentCharacter;

    /// <summary>
    /// c is stored without validation; Init rejects null, elite or still-evolvable characters and
    /// closes the window.
    /// </summary>
    public static void Show(CharacterData c)
    {
        CurrentCharacter = c;
        DisplayUI("ModalUnlockedElite", -1.6f, false);
    }

    public override void Init()
    {
        base.Init();

        if (CurrentCharacter == null)
        {
            DisplayUtils.LogError("ModalUnlockedElite.Init : Character is null.");
            RemoveUI(_mID);
            return;
        }

        Character chrome = CurrentCharacter.GetMetadata();
        Evolution ev = CurrentCharacter.GetEvolution();

        // Unlocked characters should not allow elite transition.
        if(chrome.IsElite)
        {
            DisplayUtils.LogError("ModalUnlockedElite.Init : Cannot create a Elite Character from a Elite Character.");
            RemoveUI(_mID);
            return;
        }

        // Only a character at its max evolution may show the elite UI; one that can still evolve should not.
        if(chrome.CanEvolve(CurrentCharacter.Evolution))
        {
            DisplayUtils.LogError("ModalUnlockedElite.Init : Can only create a Elite from a Character at Max Evolution.");
            RemoveUI(_mID);
            return;
        }

        if(GameMetadata.Characters.ContainsKey(chrome.LinkedEliteID) == false)
        {
            DisplayUtils.LogError("ModalUnlockedElite.Init : Invalid Elite Character Id [" + chrome.LinkedEliteID.ToString() + "]");
            RemoveUI(_mID);
            return;
        }

        // The linked elite's first evolution supplies the name, description and banner, not the
        // source character.
        Character eliteC = GameMetadata.Characters[chrome.LinkedEliteID];
        Evolution eliteE = eliteC.GetEvolution(1);
        Name.text = eliteE.Name;

        // Split descriptions only on the beginning ^ tag to allow for a special elite text such as
        // WWII : Elite Unlocked! ^ Bla Bla.
        string[] eliteDesc = eliteE.Description.Split("^"[0]);
        if (eliteDesc.Length > 0)
        {
            // Handles creating a default if there's no difference entered in the Evolution metadata.
            // This is to allow for less data to be in the evolution metadata and use a default
            // same for all elite evolutions.
            if (eliteDesc.Length > 1)
            {
                Description.text = eliteDesc[1];
                DescriptionTitle.text = eliteDesc[0];
            }
            else
            {
                Description.text = eliteDesc[0];
                DescriptionTitle.text = "Heroic Traits:";
            }
        }
        else
        {
            // Fail-out default
            Description.text = "The details of this character and its whereabouts are currently unknown...";
            DescriptionTitle.text = "Top Secret!";
        }

        DisplayUtils.SetCharacterBanner(eliteC.CharacterID, 1, Banner);
    }

    public override void ButtonPressed(iButton button)
    {
        switch (button._TYPE)
        {
            case "viewInShop":
                break;
        }

        // Runs for every button type, so any button, including viewInShop, closes the modal.
        RemoveUI(_mID);
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
