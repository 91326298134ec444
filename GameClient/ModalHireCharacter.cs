/*
 * Shows a hire dialog for one character. The static Show checks the id, stores the callback and a
 * new CharacterData in static fields, and opens the UI. Init then reads that character to fill the
 * labels and to pick which one of the purchase, unlock-now or go-to-shop buttons is active.
 * OpenSequence and CloseSequence animate the dialog in and out and set isReady, which
 * ButtonPressed checks before acting.
 */
using UnityEngine;
using System;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalHireCharacter : iManager
{
    public GameObject Background;
    public GameObject Content;

    public UISprite Banner;
    public UILabel Info;
    public UILabel Description;
    public UILabel Stats;
    public UILabel PurchaseCost;
    public UILabel PurchaseNowCost;
    public UILabel UnlockNowCost;

    public UILabel SelectedAbilityName;
    public UILabel SelectedAbilityDescription;
    public UISprite SelectedAbilitySelector;
    public UISprite Ability1;
    public UISprite Ability2;
    public UISprite Ability3;

    public GameObject PurchaseButton;
    public GameObject PurchaseNowButton;
    public GameObject UnlockNowButton;
    public GameObject GotoShopButton;

    /// <summary>
    /// Set by Show and read by Init and the later handlers. Because it is static, it carries the
    /// chosen character from the static Show into the instance, so Show must run first.
    /// </summary>
    private static CharacterData CurrentCharacter;

    /// <summary>
    /// Index into the character's abilities. It starts at 0, so Init shows the first ability, and a
    /// negative value hides the ability details.
    /// </summary>
    private int SelectedAbility;
    private static Action purchaseCompletionCallback;
    /// <summary>
    /// False until OpenSequence starts the slide-in, and false again from the start of
    /// CloseSequence. Presses during the fade-in and while closing are ignored, so a purchase
    /// cannot be sent twice.
    /// </summary>
    private bool isReady;

    /// <summary>
    /// An unknown id only logs and returns: nothing opens, and any earlier character and callback
    /// stay in the static fields.
    /// </summary>
    public static void Show(int characterId, Action completionCallback)
    {
        if (!GameMetadata.Characters.ContainsKey(characterId))
        {
            DisplayUtils.LogError("ModalHireCharacter.Init : Invalid Character Id [" + characterId + "]");
            return;
        }

        purchaseCompletionCallback = completionCallback;

        CurrentCharacter = new CharacterData(characterId, Account.CharacterStartingLevel, 1);
        DisplayUI("ModalHireCharacter",-1.6f,false);
    }

    public override void Init()
    {
        base.Init();

        // Guards against Init running without a prior Show: the dialog removes itself instead of
        // reading a null character.
        if (CurrentCharacter == null)
        {
            DisplayUtils.LogError("ModalHireCharacter.Init : Character is null.");
            RemoveUI(_mID);
            return;
        }

        var characterMetadata = CurrentCharacter.GetMetadata();
        var evolutionData = CurrentCharacter.GetEvolution();
        var abilities = CurrentCharacter.GetAbilities();

        Description.text = evolutionData.Name;
        Stats.text = (DisplayUtils.GetStatIcon(TorlaNex.MightAndMayhem.Client.Models.StatTypes.Defense) + " " + Mathf.FloorToInt(CurrentCharacter.GetDefense()) + "  " + DisplayUtils.GetStatIcon(TorlaNex.MightAndMayhem.Client.Models.StatTypes.Offense) + Mathf.FloorToInt(CurrentCharacter.GetOffense()));

        DisplayUtils.SetCharacterBanner(CurrentCharacter.CharacterID, 1, Banner);

        // Below the required castle level, only the gem-priced early unlock is offered. At or
        // above it, the buttons depend on the account's balance in the purchase currency.
        if (Account.CastleLevel >= characterMetadata.StartingLevel)
        {
            // Shortfall in the purchase currency. For a cost of 500 gold, holding 320 gives 180
            // and holding 600 gives -100. An unknown currency leaves it at 0, which is treated as
            // affordable.
            int unmetCost = 0;
            switch (characterMetadata.PurchaseCurrencyType)
            {
                case TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Orbs:
                    unmetCost = characterMetadata.PurchaseCost - Account.Orbs;
                    break;
                case TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gold:
                    unmetCost = characterMetadata.PurchaseCost - Account.Gold;
                    break;
                case TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems:
                    unmetCost = characterMetadata.PurchaseCost - Account.Gems;
                    break;
                default:
                    DisplayUtils.LogError("ModalHireCharacter.Init : Unknown Currency Type [" + characterMetadata.PurchaseCurrencyType + "].");
                    break;
            }

            // Zero or negative means the balance covers the cost, so only the purchase button
            // shows. Otherwise only the shop button shows, and the message gives the shortfall.
            if (unmetCost <= 0)
            {
                PurchaseButton.SetActive(true);
                PurchaseNowButton.SetActive(false);
                UnlockNowButton.SetActive(false);
                GotoShopButton.SetActive(false);
                Info.text = "Would you like to unlock this character?";
                PurchaseCost.text = DisplayUtils.GetCurrencyIcon(characterMetadata.PurchaseCurrencyType) + characterMetadata.PurchaseCost;
            }
            else
            {
                PurchaseButton.SetActive(false);
                UnlockNowButton.SetActive(false);
                PurchaseNowButton.SetActive(false);
                GotoShopButton.SetActive(true);
                Info.text = "You still need " + unmetCost + DisplayUtils.GetCurrencyIcon(characterMetadata.PurchaseCurrencyType) + " to unlock this character.";
            }
        }
        else
        {
            PurchaseButton.SetActive(false);
            PurchaseNowButton.SetActive(false);
            GotoShopButton.SetActive(false);
            UnlockNowButton.SetActive(true);
            Info.text = "Castle Level " + characterMetadata.StartingLevel + " required to unlock.";
            UnlockNowCost.text = DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems) + characterMetadata.EarlyPurchaseCost;
        }

        // Each icon is set only if the character has that many abilities; slots beyond the count
        // keep the sprite they already had.
        if (abilities.Length > 0)
            DisplayUtils.SetAbilityIcon(abilities[0], Ability1);

        if (abilities.Length > 1)
            DisplayUtils.SetAbilityIcon(abilities[1], Ability2);

        if (abilities.Length > 2)
            DisplayUtils.SetAbilityIcon(abilities[2], Ability3);

        UpdateSelectedAbility();

        // Background starts transparent and Content starts two screen heights above centre, for
        // example 2160 on a 1080-pixel screen, so OpenSequence can fade and slide them in.
        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        Content.transform.localPosition = Vector3.up * Screen.height * 2;
        StartCoroutine(OpenSequence());
    }

    /// <summary>
    /// Fades the background to half opacity, then after 0.2 seconds slides Content to the centre
    /// over 0.3 seconds. Input is enabled as soon as the slide starts, not when it ends.
    /// </summary>
    private IEnumerator OpenSequence()
    {
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.5f);

        yield return new WaitForSeconds(0.2f);

        TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.up * Screen.height * 2;

        isReady = true;
    }

    /// <summary>
    /// Clears isReady first so no more presses act, slides Content two screen heights down, fades
    /// the background out and removes this UI about 0.5 seconds in.
    /// </summary>
    private IEnumerator CloseSequence()
    {
        isReady = false;

        TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc1.to = Vector3.up * Screen.height * -2;
        tpc1.from = Vector3.zero;

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);

        yield return new WaitForSeconds(0.3f);

        RemoveUI(_mID);
    }

    private void SetSelectedAbility(int val)
    {
        SelectedAbility = val;
        UpdateSelectedAbility();
    }

    /// <summary>
    /// Hides the details for a negative index. For an index past the end of the list it logs and
    /// returns, leaving the labels unchanged. The selector moves only for indices 0 to 2.
    /// </summary>
    private void UpdateSelectedAbility()
    {
        if (SelectedAbility < 0)
        {
            SelectedAbilityName.enabled = false;
            SelectedAbilityDescription.enabled = false;
            SelectedAbilitySelector.enabled = false;
        }
        else
        {
            var abilities = CurrentCharacter.GetAbilities();
            if (abilities.Length <= SelectedAbility || abilities.Length == 0)
            {
                DisplayUtils.LogError("BarracksMenu.UpdateSelectedAbility : Character contains no ability at position [" + SelectedAbility + "]");
                return;
            }
            SelectedAbilityName.enabled = true;
            SelectedAbilityDescription.enabled = true;
            SelectedAbilitySelector.enabled = true;

            var selAbility = abilities[SelectedAbility];

            SelectedAbilityName.text = selAbility.Name;
            SelectedAbilityDescription.text = selAbility.GetDescription(CurrentCharacter.GetOffense(), CurrentCharacter.GetDefense());

            if(SelectedAbility == 0)
                SelectedAbilitySelector.transform.localPosition = Ability1.transform.parent.localPosition;
            if (SelectedAbility == 1)
                SelectedAbilitySelector.transform.localPosition = Ability2.transform.parent.localPosition;
            if (SelectedAbility == 2)
                SelectedAbilitySelector.transform.localPosition = Ability3.transform.parent.localPosition;
        }

    }

    /// <summary>
    /// Acts only once isReady is set. For ability nodes, _ID is used as the ability index. Both
    /// purchase paths run the callback before closing, and if the Account call returns false the
    /// dialog stays open.
    /// </summary>
    public override void ButtonPressed(iButton button)
    {
        if (!isReady)
            return;

        switch (button._TYPE)
        {
            case "abilityNode":
                SetSelectedAbility(button._ID);
                break;
            case "hire":
                if(Account.PurchaseCharacter(CurrentCharacter.CharacterID))
                {
                    if (purchaseCompletionCallback != null)
                        purchaseCompletionCallback();

                    StartCoroutine(CloseSequence());
                }
                break;
            case "unlocknow":
                if (Account.EarlyPurchaseCharacter(CurrentCharacter.CharacterID))
                {
                    if (purchaseCompletionCallback != null)
                        purchaseCompletionCallback();

                    StartCoroutine(CloseSequence());
                }
                break;
            case "purchasenow":
                if (Account.EarlyPurchaseCharacter(CurrentCharacter.CharacterID))
                {
                    if(purchaseCompletionCallback != null)
                        purchaseCompletionCallback();

                    StartCoroutine(CloseSequence());
                }
                break;
            case "gotoshop":
                // Opens the shop without closing this dialog.
                ShopMenu_Treasure.Show();
                break;
            case "modal":
            case "closeButton":
                StartCoroutine(CloseSequence());
                break;
        }
    }

    /// <summary>
    /// A context press acts the same as a normal press.
    /// </summary>
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
