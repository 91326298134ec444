/*
 * Confirmation modal for unlocking a character. Show validates the id, then stores the callback
 * and a new CharacterData at the account's starting level in static fields. Init reads these
 * fields to fill the banner, type icon, name and price. Buttons are ignored until the open
 * animation reaches its slide; a successful purchase invokes the callback and closes the modal.
 */
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client;

public class ModalUnlockCharacter : iManager 
{
    public GameObject Background;
    public GameObject Content;
    public UILabel PurchaseCost;

    public UILabel CharacterName;
    public UISprite CharacterBanner;
    public UISprite RegionBanner;
    public UISprite TypeIcon;

    private static CharacterData CurrentCharacter;

    private static System.Action purchaseCompletionCallback;

    /// <summary>
    /// Blocks ButtonPressed from Init until OpenSequence starts the slide, and again from the start
    /// of CloseSequence. This way, repeated presses while closing cannot start a second purchase or
    /// close.
    /// </summary>
    private bool isReady = false;

    public static void Show(int characterId, System.Action completionCallback)
    {
        if(GameMetadata.Characters.ContainsKey(characterId) == false)
        {
            DisplayUtils.LogError("ModalUnlockCharacter.Init : Invalid Character Id [" + characterId.ToString() + "]");
            return;
        }

        purchaseCompletionCallback = completionCallback;

        CurrentCharacter = new CharacterData(characterId, Account.CharacterStartingLevel, 1);
        DisplayUI("ModalUnlockCharacter", -1.6f, false);
    }

    public override void Init()
    {
        base.Init();

        // CurrentCharacter is static and is not cleared in this class, so this check only fires if
        // Init runs before any successful Show.
        if (CurrentCharacter == null)
        {
            DisplayUtils.LogError("ModalUnlockCharacter.Init : Character is null.");
            RemoveUI(_mID);
            return;
        }

        Character chrome = CurrentCharacter.GetMetadata();
        DisplayUtils.SetCharacterBanner(CurrentCharacter.CharacterID, 1, CharacterBanner);
        DisplayUtils.SetCharacterTypeIcon(CurrentCharacter.CharacterID, TypeIcon);
        CharacterName.text = "Unlock " + CurrentCharacter.GetName() + "!";

        // Only elite characters show a price, in the Commander currency; others read "Free!".
        if(chrome.IsElite)
        {
			PurchaseCost.text = DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Commander) + chrome.PurchaseCost.ToString();
        }
        else
        {
            PurchaseCost.text = "Free!";
        }

        DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        // The background fades only to 0.5 here. isReady turns true right after the slide tween
        // begins, about 0.2 s after Init.
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.5f);

        yield return new WaitForSeconds(0.2f);

        TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc.to = Vector3.zero;
        tpc.from = Vector3.up * (Screen.height * 2);

        isReady = true;
    }

    private IEnumerator CloseSequence()
    {
        isReady = false;

        TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc.to = Vector3.up * (Screen.height * -2);
        tpc.from = Vector3.zero;

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.0f);

        yield return new WaitForSeconds(0.3f);

        RemoveUI(_mID);
    }

    public override void ButtonPressed(iButton button)
    {
        if(isReady == false)
        {
            return;
        }

        switch (button._TYPE)
        {
            case "purchase":
                // On failure the modal stays open and ready. On success the callback runs before
                // the close animation starts.
                if(Account.PurchaseCharacter(CurrentCharacter.CharacterID))
                {
					SoundManager.ExecuteSoundEvent("OnPurchase");
					
                    if(purchaseCompletionCallback != null)
                    {
                        purchaseCompletionCallback.Invoke();
                    }

                    StartCoroutine(CloseSequence());
                }
                break;
            case "closeButton":
                SoundManager.ExecuteSoundEvent("ModalMenuClick");
                StartCoroutine(CloseSequence());
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
