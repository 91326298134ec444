/*
 * Node for one character in the training queue. It updates the level and countdown every 0.1 s
 * until the character becomes deployable, then asks the owning ModalTrainingWindow to rebuild,
 * which removes the node. Set validates the character, draws its icon once and restarts the loop.
 */
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class ModalTrainingWindow_Training : iSelectableButton 
{
    public UILabel _Level;
    public UISprite _LevelBG;
    public UILabel _QueueCount;
    public UILabel _Time;
    public UISlider _TimeBar;
    public UISprite _CharacterIcon;

    public CharacterData cachedCharacter;

    public void Set(CharacterData c)
    {
        cachedCharacter = c;

        // Validate character exists.
        if (c == null)
        {
            DisplayUtils.LogError("ModalTrainingWindow_Training.Set: Character is null");
            return;
        }

        // Check to make sure that the account owns the character being set.
        if (!Account.HasCharacter(c.CharacterID))
        {
            DisplayUtils.LogError("ModalTrainingWindow_Training.Set: Account does not own this character. Something went wrong.");
            return;
        }

        // Elites should never display in Barracks
        if (c.IsElite())
        {
            DisplayUtils.LogError("ModalTrainingWindow_Training.Set: Elites are not trainable. This character should not be here.");
            return;
        }

        _QueueCount.enabled = false;

        DisplayUtils.SetCharacterIcon(cachedCharacter.CharacterID, cachedCharacter.Evolution, _CharacterIcon);

        // Restarting by name means a second Set replaces the running loop rather than doubling it.
        StopCoroutine("UpdateUnits");
        StartCoroutine("UpdateUnits");
    }

    private IEnumerator UpdateUnits()
    {
        while (true)
        {
            if(cachedCharacter == null)
            {
                break;
            }

            // End coroutine when finished training
            if (cachedCharacter.IsDeployable)
            {
                break;
            }

            _Level.enabled = true;
            _LevelBG.enabled = true;

            _Level.text = cachedCharacter.Level.ToString();

            _Time.text = DisplayUtils.ConvertSecondsToTimeString(cachedCharacter.TrainingTimeRemaining);
            // Uses the same fill rule as the selection node: 90 s left of 360 s shows 0.75.
            _TimeBar.sliderValue = 1.0f - ((float)cachedCharacter.TrainingTimeRemaining / (float)cachedCharacter.TrainingTimeCost);

            yield return new WaitForSeconds(0.1f);
        }

        // Once finished, tell the training window to rebuild so that we don't destroy ourselves too early.
        if (cachedCharacter != null && _Owner != null)
        {
            // RebuildTraining set _Owner to the window that created this node. Rebuilding destroys
            // every training node, this one included, and leaves out the now deployable character.
            ModalTrainingWindow window = _Owner.GetComponent<ModalTrainingWindow>();
            if(window != null)
            {
                window.RebuildTraining();
            }
        }
    }
}
