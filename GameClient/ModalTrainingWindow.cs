/*
 * Barracks window that lists trainable characters and those not yet deployable, with a combined
 * countdown and finish-now cost. Init registers the single ActiveWindow, subscribes
 * RebuildTraining to Account.BarracksModified, hides the templates, builds both grids and starts a
 * once-per-second timer; OnClose removes the subscription. Each grid is rebuilt by destroying the
 * previous nodes and cloning a template per qualifying character. The window is set as each node's
 * owner, so node presses and finished training come back here. Tapping a selection node starts
 * training through Account.TrainFighter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// The window which shows the character select screen in the Barracks as well
/// as the current items in training.
/// </summary>
public class ModalTrainingWindow : iManager 
{
    public UILabel TotalTrainingTime;
    public UILabel FinishNowCost;
    public UILabel Capacity;
    public GameObject NoUnitsTraining;

    public nui_AutoSizedGridOrdered TrainingGrid;
    public GameObject TrainingTemplate;
    public nui_AutoSizedGridOrdered SelectionGrid;
    public GameObject SelectionTemplate;
    public GameObject FinishNowButton;

    /// <summary>
    /// Character id of the last tapped selection node, 0 until the first tap. RebuildSelections
    /// focuses the matching node so that a rebuild centres on it again.
    /// </summary>
    private int lastSelection = 0;

    public static ModalTrainingWindow ActiveWindow = null;

    public static void Show()
    {
        // Don't allow multi opens of this window
        if (ActiveWindow != null)
        {
            return;
        }

        DisplayUI("ModalTrainingWindow", -1.6f, false);
    }

    public override void Init()
    {
        base.Init();

        ActiveWindow = this;
        // Paired with the removal in OnClose; without it a closed window would still receive
        // RebuildTraining on each barracks change.
        Account.BarracksModified += RebuildTraining;

        // Setup prefabs
        TrainingTemplate.SetActive(false);
        // The templates stay inactive and serve only as clone sources; each clone is activated on
        // its own.
        SelectionTemplate.SetActive(false);
        NoUnitsTraining.SetActive(false);

        RebuildSelections();
        RebuildTraining();

        StartCoroutine(UpdateTimer());
    }

    public override void OnClose()
    {
        base.OnClose();

        Account.BarracksModified -= RebuildTraining;
    }

    public void RebuildSelections()
    {
        // Null entries are skipped; this includes destroyed Unity objects, which compare equal to
        // null.
        foreach (Transform trans in SelectionGrid.objects)
        {
            if(trans != null)
            {
                Destroy(trans.gameObject);
            }
        }
        
        // Got through the list of fighters.
        List<Transform> fighters = new List<Transform>();

        UICenterOnChild centerOnChild = SelectionGrid.GetComponent<UICenterOnChild>();
        // Only non-null, non-NPC, non-elite characters get a node, in the order
        // GetSortedCharacters returns.
        foreach (CharacterData character in Account.GetSortedCharacters())
        {
            if (character == null)
            {
                continue;
            }

            // This actually does a metadata lookup.
            if (character.IsNPC())
            {
                continue;
            }

            // Elites cannot be trained and have a restricted count. These should appear in the Roster.
            if(character.IsElite())
            {
                continue;
            }

            // Build our item node
            GameObject itemNode = Instantiate(SelectionTemplate) as GameObject;
            itemNode.SetActive(true);

            Transform trans = itemNode.transform;
            // Assigning parent keeps the world transform, so local position and scale are then
            // copied from the template to place the clone where the template sits.
            trans.parent = SelectionTemplate.transform.parent;
            trans.localPosition = SelectionTemplate.transform.localPosition;
            trans.localScale = SelectionTemplate.transform.localScale;
            fighters.Add(trans);

            ModalTrainingWindow_Selection node = itemNode.GetComponent<ModalTrainingWindow_Selection>();
            if(node != null)
            {
                node.Set(character);
                node._Owner = this;
                node._ID = character.CharacterID;
                node._TYPE = "selectionNode";
            }

            if (lastSelection == character.CharacterID && centerOnChild != null)
            {
                centerOnChild.FocusedTarget = trans;
            }
        }

        SelectionGrid.objects = fighters.ToArray();
        SelectionGrid.repositionNow = true;

        if (centerOnChild != null)
        {
            centerOnChild.Recenter();
        }
    }

    // Rebuild all of our character lists.
    public void RebuildTraining()
    {
        foreach(Transform trans in TrainingGrid.objects)
        {
            if(trans != null)
            {
                Destroy(trans.gameObject);
            }
        }

        // Got through the list of fighters.
        List<Transform> fighters = new List<Transform>();

        // Every non-null, non-NPC character whose IsDeployable is false gets a training node.
        foreach (CharacterData character in Account.Characters.Values)
        {
            // Sometimes we're clearning the list and trying to read while values are null.
			if (character == null)
			{
				continue;
			}

            // We do not track npc training.
			if (character.IsNPC())
			{
				continue;
			}

            // Do not show the character in the training queue until they're complete.
            if(character.IsDeployable)
            {
                continue;
            }

            // Build our item node
            GameObject itemNode = Instantiate(TrainingTemplate) as GameObject;
            itemNode.SetActive(true);

            Transform trans = itemNode.transform;
            trans.parent = TrainingTemplate.transform.parent;
            trans.localPosition = TrainingTemplate.transform.localPosition;
            trans.localScale = TrainingTemplate.transform.localScale;
            fighters.Add(trans);

            ModalTrainingWindow_Training node = itemNode.GetComponent<ModalTrainingWindow_Training>();
            if(node != null)
            {
                node.Set(character);
                node._Owner = this;
                node._ID = character.CharacterID;
                node._TYPE = "trainingNode";
            }
        }

        TrainingGrid.objects = fighters.ToArray();
        TrainingGrid.repositionNow = true;
    }

    /// <summary>
    /// Refreshes the summary once a second for as long as the coroutine runs. The shown time is the
    /// longest remaining time, while the costs are summed: entries with 60 s and cost 5, and 300 s
    /// and cost 12, give 300 s and 17. Unlike RebuildTraining, NPC entries are not filtered here.
    /// </summary>
    private IEnumerator UpdateTimer()
    {
        while (true)
        {
            int totalTime = 0;
            int totalCost = 0;

            foreach (CharacterData character in Account.Characters.Values)
            {
                // As in RebuildTraining, null entries are skipped while the list is being cleared.
                if(character == null || character.IsDeployable)
                {
                    continue;
                }

                int time = character.TrainingTimeRemaining;
                if (totalTime < time)
                {
                    totalTime = time;
                }

                totalCost += character.FinishTrainingCost;
            }

            // A non-deployable character with zero time remaining still adds its cost. If every
            // remaining time is zero, the no-units branch hides the finish button and its cost.
            if (totalTime > 0)
            {
                NoUnitsTraining.SetActive(false);

                TotalTrainingTime.text = "Time till completed: " + DisplayUtils.ConvertSecondsToTimeString(totalTime);
                FinishNowButton.SetActive(true);
                FinishNowCost.text = DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Commander) + totalCost.ToString();
            }
            else
            {
                NoUnitsTraining.SetActive(true);

                TotalTrainingTime.text = "Tap units to train them!";
                FinishNowButton.SetActive(false);
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    public override void ButtonPressed(iButton button)
    {
        switch (button._TYPE)
        {
            case "modal":
            case "closeButton":
                RemoveUI(_mID);
                break;
            case "selectionNode":
                
                // This is recorded before the checks below, so a tap on an unowned or deployable
                // character still becomes the focus for the next RebuildSelections.
                this.lastSelection = button._ID;

                // Need to make sure the player owns this fighter.
                if (Account.HasCharacter(button._ID) == false)
                {
                    return;
                }

                CharacterData character = Account.Characters[button._ID];
                if (character == null)
                {
                    return;
                }

                if(character.IsDeployable)
                {
                    return;
                }

                // Reached only for an owned, non-null, non-deployable character.
                Account.TrainFighter(button._ID);
                break;

            // Training nodes update their own display, so pressing one does nothing.
            case "trainingNode":
                break;

            case "finishNow":
                Account.FinishAllTraining();
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
