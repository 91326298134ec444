/*
 * Presents a one-time reduced-price offer for a character. Show rejects unknown, already-offered
 * and already-owned ids, then stores the id and completion callback in static fields that the
 * instance created by DisplayUI reads in Init. Init marks the offer in the account profile, fills
 * the labels and slides the panel in. Purchase buys at the special price, invokes the callback and
 * slides out; close records a decline and slides out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalSpecialOffer_Elite : iManager
{
    public GameObject Background;
    public GameObject Content;
    public UILabel PurchaseCost;
    public UILabel SalePurchaseCost;
    public UILabel CharacterName;
    public UISprite CharacterBanner;
    public UISprite RegionBanner;

    private static System.Action purchaseCompletionCallback;

    /// <summary>
    /// Stays -1 until a Show succeeds; Init closes the modal if the id is not in
    /// GameMetadata.Characters.
    /// </summary>
    private static int ActiveCharacterId = -1;

    /// <summary>
    /// Returns true only when the modal was requested, so the caller can tell whether anything
    /// appeared.
    /// </summary>
    public static bool Show(int characterId, System.Action completionCallback)
    {
        if(GameMetadata.Characters.ContainsKey(characterId) == false)
        {
            DisplayUtils.LogError("ModalUnlockCharacter.Init : Invalid Character Id [" + characterId.ToString() + "]");
            return false;
        }

        // Don't show if we already showed
        if (Account.GetProfileItem("offer" + characterId.ToString()) != string.Empty)
        {
            return false;
        }

        // Don't show if account already has character
        if (Account.HasCharacter(characterId))
        {
            return false;
        }

        purchaseCompletionCallback = completionCallback;

        ActiveCharacterId = characterId;
        DisplayUI("ModalSpecialOffer_Elite", -1.6f, false);
        
        return true;
    }

    public override void Init()
    {
        base.Init();

        if (GameMetadata.Characters.ContainsKey(ActiveCharacterId) == false)
        {
            DisplayUtils.LogError("ModalUnlockCharacter.Init : Character is null.");
            RemoveUI(_mID);
            return;
        }

        // Show checks the profile flag written below. Because the flag is set when the modal
        // initialises, Show refuses this character later even if the player declined the offer.
        Character ch = GameMetadata.Characters[ActiveCharacterId];

        // Apmetrix
        ApmetrixCustom.offer(ApmetrixStatic.PRESENTED, "Reduced_Cost_Elite", Localization.GetString(ch.GetName(1)));

        // Don't allow this to appear again in the future
        Account.AddOrUpdateProfileItem("offer" + ActiveCharacterId.ToString(), "1");

        DisplayUtils.SetCharacterBanner(ActiveCharacterId, 1, CharacterBanner);
        CharacterName.text = "Unlock " + ch.GetName(1) + "!";
        PurchaseCost.text = DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Commander) + ch.PurchaseCost.ToString();
		SalePurchaseCost.text = DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Commander) + ch.SpecialPurchaseCost.ToString();

        DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
        // Content starts two screen heights above the origin. With Screen.height 1080 it sits at y
        // = 2160, the same from value that OpenSequence tweens down to zero.
        Content.transform.localPosition = Vector3.up  * (Screen.height * 2);

        StartCoroutine(OpenSequence());
    }

    /// <summary>
    /// Fades the background to 0.75 alpha over 0.25 s and, 0.2 s in, slides Content to the origin
    /// over 0.3 s.
    /// </summary>
    private IEnumerator OpenSequence()
    {
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);

        yield return new WaitForSeconds(0.2f);

        TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc.to = Vector3.zero;
        tpc.from = Vector3.up * (Screen.height * 2);
    }

    /// <summary>
    /// Reverses the opening and waits 0.5 s in total. The slide ends at 0.3 s and the fade at 0.45
    /// s, so both finish before RemoveUI.
    /// </summary>
    private IEnumerator CloseSequence()
    {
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
        switch (button._TYPE)
        {
            case "purchase":
                // There is no ready guard, so this also works during the slide-in. A false result
                // leaves the modal open, and on success the callback runs before the close begins.
                if (Account.SpecialPurchaseCharacter(ActiveCharacterId))
                {
                    SoundManager.ExecuteSoundEvent("OnPurchase");
                    
                    // Apmetrix
                    ApmetrixCustom.offer(ApmetrixStatic.ACCEPTED, "Reduced_Cost_Elite", Localization.GetString(GameMetadata.Characters[ActiveCharacterId].GetName(1)));

                    if(purchaseCompletionCallback != null)
                    {
                        purchaseCompletionCallback.Invoke();
                    }

                    StartCoroutine(CloseSequence());
                }
                break;
            case "closeButton":
                SoundManager.ExecuteSoundEvent("ModalMenuClick");
                // Apmetrix
                ApmetrixCustom.offer(ApmetrixStatic.DECLINED, "Reduced_Cost_Elite", Localization.GetString(GameMetadata.Characters[ActiveCharacterId].GetName(1)));
                StartCoroutine(CloseSequence());
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
