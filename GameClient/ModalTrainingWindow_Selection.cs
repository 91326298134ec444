/*
 * Selection node for one character in the training window. Every 0.1 s it refreshes the level,
 * icon, cost and training progress from the account's current entry for that id. Set stores the
 * character and restarts the refresh coroutine. ModalTrainingWindow creates these nodes and routes
 * their presses as "selectionNode".
 */
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalTrainingWindow_Selection : iSelectableButton 
{
    public UILabel _Level;
    public UILabel _UnitCost;
    public UILabel _Time;
    public UISlider _TimeBar;
    public UISprite _LevelBG;
    public UISprite _CharacterIcon;

    /// <summary>
    /// The character passed to Set. Once the character is owned, only its CharacterID is used,
    /// because each tick reads the entry from Account.Characters.
    /// </summary>
    public CharacterData cachedCharacter;

    public void Set(CharacterData c)
    {
        cachedCharacter = c;
        if (c == null)
        {
            DisplayUtils.LogError("ModalTrainingWindow_Selection.Set: Character is null");
            return;
        }

        if (c.IsElite())
        {
            DisplayUtils.LogError("ModalTrainingWindow_Selection.Set: Elites are not trainable. This character should not be here.");
            return;
        }

        // A coroutine started by name can be stopped by name, so calling Set again replaces the
        // running loop instead of adding a second one.
        StopCoroutine("UpdateUnits");
        StartCoroutine("UpdateUnits");
    }

    private IEnumerator UpdateUnits()
    {
        while (true)
        {
            // Set(null) clears cachedCharacter without stopping an earlier loop, so this check is
            // what ends that loop.
            if(cachedCharacter == null)
            {
                break;
            }

            if(Account.HasCharacter(cachedCharacter.CharacterID))
            {
                CharacterData cachedOwned = Account.Characters[cachedCharacter.CharacterID];

                _Level.enabled = true;
                _LevelBG.enabled = true;
                _Level.text = cachedOwned.Level.ToString();

                // Recruited Characters
                if (cachedOwned.IsDeployable == false)
                {
                    // Course of action based on whether the account owns the character.
                    // Show training if this character is in training.
                    DisplayUtils.SetCharacterIcon(cachedOwned.CharacterID, cachedOwned.Evolution, _CharacterIcon, true);

                    // Owned characters have three display states. Not deployable and training
                    // shows the countdown; not deployable and idle shows the Credits cost;
                    // deployable shows the icon with no cost or timer.
                    if (cachedOwned.IsTraining)
                    {
                        _UnitCost.text = string.Empty;

                        _Time.text = DisplayUtils.ConvertSecondsToTimeString(cachedOwned.TrainingTimeRemaining);
                        _TimeBar.gameObject.SetActive(true);
                        // The bar fills as time runs out: 30 s left of a 120 s cost gives 1 −
                        // 30/120 = 0.75.
                        _TimeBar.sliderValue = 1.0f - ((float)cachedOwned.TrainingTimeRemaining / (float)cachedOwned.TrainingTimeCost);
                    }
                    // Show the cost of training.
                    else
                    {
                        _UnitCost.text = "" + cachedOwned.TrainingCurrencyCost + DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Credits);
                        _Time.text = string.Empty;

                        _TimeBar.gameObject.SetActive(false);
                    }
                }
                else
                {
                    DisplayUtils.SetCharacterIcon(cachedOwned.CharacterID, cachedOwned.Evolution, _CharacterIcon);
                    
                    _UnitCost.text = string.Empty;
                    _Time.text = string.Empty;
                    _TimeBar.gameObject.SetActive(false);
                }
            }
            else
            {
                _Level.enabled = false;
                _LevelBG.enabled = false;

                // Unowned characters show "locked" with the level hidden and the evolution-1 icon.
                _UnitCost.text = "locked";
                _Time.text = string.Empty;

                DisplayUtils.SetCharacterIcon(cachedCharacter.CharacterID, 1, _CharacterIcon, true);
                _TimeBar.gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
