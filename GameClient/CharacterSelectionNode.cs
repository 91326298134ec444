/*
 * Draws one character slot in a selection grid: level, lock icon, portrait and, while the
 * character trains, a progress bar with the remaining time. Set chooses between an empty, an owned
 * and a locked look. For owned characters it starts a coroutine that refreshes the training state
 * and portrait every 0.1 seconds. When that loop sees a character go from training to deployable,
 * it raises the static OnCharacterTrainingCompleted event with the node. Create builds nodes from
 * a template and wires them to their owning screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class CharacterSelectionNode : iSelectableButton
{
    public UILabel _Level;
    public UILabel _TrainingTime;

    public UISprite _CharacterIcon;

    public UISprite _LevelBG;
    public UISprite _LockIcon;

    public UISlider _TrainingBar;

    public UISlicedSprite _Border;

    public CharacterData cachedCharacter;

    /// <summary>
    /// Raised at most once per observed training run, by the update loop.
    /// </summary>
    public static Action<CharacterSelectionNode> OnCharacterTrainingCompleted = null;

    /// <summary>
    /// True while this node has seen the character training; this lets the loop fire the completion
    /// event only once.
    /// </summary>
    private bool wasTraining = false;

    private Coroutine updateUnitsRoutine = null;

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    public void Set(CharacterData c)
    {
        // Clears any earlier selection before the node shows a new character.
        SetSelected(false);

        cachedCharacter = c;

        // A null character blanks the slot, and a running update loop stops on its next tick
        // because it checks for null.
        if (c == null)
        {
            if (_Level != null)
                _Level.enabled = false;
            if (_TrainingTime != null)
                _TrainingTime.enabled = false;
            if (_LevelBG != null)
                _LevelBG.enabled = false;
            if (_LockIcon != null)
                _LockIcon.enabled = false;

            if (_TrainingBar != null)
                _TrainingBar.gameObject.SetActive(false);

            if (_Border != null)
                _Border.enabled = false;

            return;
        }
        if (_Border != null)
            _Border.enabled = true;

        // Owned characters show their level and get live updates; others show the lock and a
        // portrait drawn with the extra true argument.
        if (Account.HasCharacter(c.CharacterID))
        {
            if (_Level != null)
            {
                _Level.enabled = true;
                _Level.text = cachedCharacter.Level.ToString();
            }
            if (_LevelBG != null)
                _LevelBG.enabled = true;
            if (_LockIcon != null)
                _LockIcon.enabled = false;

            // The loop runs until cachedCharacter becomes null, and each Set call on an owned
            // character replaces the previous loop.
            if (updateUnitsRoutine != null)
                StopCoroutine(updateUnitsRoutine);
            updateUnitsRoutine = StartCoroutine(UpdateUnits());
        }
        else
        {
            if (_TrainingTime != null)
                _TrainingTime.enabled = false;
            if (_Level != null)
                _Level.enabled = false;
            if (_LevelBG != null)
                _LevelBG.enabled = false;

            if (_LockIcon != null)
                _LockIcon.enabled = true;

            if (_TrainingBar != null)
                _TrainingBar.gameObject.SetActive(false);

            if (_CharacterIcon != null)
                DisplayUtils.SetCharacterIcon(cachedCharacter.CharacterID, cachedCharacter.Evolution, _CharacterIcon, true);

        }

    }

    /// <summary>
    /// A screen's unselected node for the character, made from the screen's template beside it;
    /// its transform joins the grid's list.
    /// </summary>
    public static CharacterSelectionNode Create(GameObject template, CharacterData c, iManager owner, List<Transform> objectList)
    {
        GameObject node = Instantiate(template) as GameObject;
        node.SetActive(true);
        node.transform.parent = template.transform.parent;
        node.transform.localPosition = template.transform.localPosition;
        node.transform.localScale = template.transform.localScale;
        objectList.Add(node.transform);
        CharacterSelectionNode nodeScript = node.GetComponent<CharacterSelectionNode>();
        if(nodeScript != null)
        {
            nodeScript.Set(c);
            nodeScript._Owner = owner;
            // The character ID becomes the button ID, so c must not be null here.
            nodeScript._ID = c.CharacterID;
            nodeScript._TYPE = "characterSelectionNode";
            nodeScript.SetSelected(false);
        }
        return nodeScript;
    }

    IEnumerator UpdateUnits()
    {
        while (true)
        {
            // Ends the loop once the node's character is cleared.
            if (cachedCharacter == null)
                break;

            // Three states are handled: deployable, not training (completion time at the maximum
            // value), or training.
            if (cachedCharacter.IsDeployable)
            {
                // A deployable character that this node saw training fires the completion event
                // exactly once.
                if (wasTraining)
                {
                    wasTraining = false;
                    if (OnCharacterTrainingCompleted != null)
                        OnCharacterTrainingCompleted(this);
                }
                if (_TrainingBar != null)
                    _TrainingBar.gameObject.SetActive(false);
                if (_TrainingTime != null)
                    _TrainingTime.enabled = false;
            }
            else if (cachedCharacter.CompletionTime == DataUtils.MaxValue)
            {
                if (_TrainingBar != null)
                    _TrainingBar.gameObject.SetActive(false);
                if (_TrainingTime != null)
                    _TrainingTime.enabled = false;
            }
            else
            {
                if (!wasTraining)
                {
                    // wasTraining becomes true only here, so a character that is already
                    // deployable when first seen never fires the event.
                    wasTraining = true;
                }

                if (_TrainingBar != null)
                {
                    _TrainingBar.gameObject.SetActive(true);
                    // The bar shows the trained fraction: 30 s left of a 120 s cost gives 1 - 0.25
                    // = 0.75.
                    _TrainingBar.sliderValue = 1f - ((float)cachedCharacter.TrainingTimeRemaining / cachedCharacter.TrainingTimeCost);
                }
                if (_TrainingTime != null)
                {
                    _TrainingTime.enabled = true;
                    _TrainingTime.text = DisplayUtils.ConvertSecondsToTimeString(cachedCharacter.TrainingTimeRemaining);
                }
            }

            if (_CharacterIcon != null)
            {
                // The portrait gets the extra true argument while the character is training or not
                // yet owned, and the plain call once it is deployable and owned.
                if (!cachedCharacter.IsDeployable || !Account.Characters.ContainsKey(cachedCharacter.CharacterID))
                    DisplayUtils.SetCharacterIcon(cachedCharacter.CharacterID, cachedCharacter.Evolution, _CharacterIcon, true);
                else
                    DisplayUtils.SetCharacterIcon(cachedCharacter.CharacterID, cachedCharacter.Evolution, _CharacterIcon);

                _CharacterIcon.enabled = true;
            }

            // Polls every 0.1 seconds while the node has a character.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
