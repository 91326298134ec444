/*
 * Shows a popup with a daily quest's title and progress. If a modal cannot be shown now, the popup
 * is queued until one can. The id travels from Show to Init through a static field, and
 * PopupAlertActive is set on display and cleared on close.
 */
using UnityEngine;
using System;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class DailyQuestProgressAlert : iManager
{
    /// <summary>
    /// Init takes no argument, so it reads the id from here. A later Show overwrites it before a
    /// delayed popup appears.
    /// </summary>
    public static int DailyQuestId = 0;

    public UILabel Title;
    public UILabel Description;

    public static void Show(int id)
    {
        // A missing "s_ga" key allows the popup; a stored value other than 1 suppresses it.
        if (PlayerPrefs.HasKey("s_ga") && PlayerPrefs.GetFloat("s_ga") != 1)
            return;

        if (!GameMetadata.DailyQuests.ContainsKey(id))
            return;

        // Set before the modal check so that a deferred ShowDelayed still uses this id.
        DailyQuestId = id;

        if(!DisplayUtils.CanDisplayModal())
        {
            AlertManager.RegisterConditionalEvent(new AlertEventCondition(DisplayUtils.CanDisplayModal), new Action<object[]>(ShowDelayed), new object[0]);
            return;
        }
        DisplayUtils.PopupAlertActive = true;
        DisplayUI("DailyQuestProgressAlert", -8.5f, false, true);
    }

    /// <summary>
    /// Ignores its argument, relying on DailyQuestId instead.
    /// </summary>
    public static void ShowDelayed(object obj)
    {
        DisplayUtils.PopupAlertActive = true;
        DisplayUI("DailyQuestProgressAlert", -8.5f, false, true);
    }

    public override void Init()
    {
        base.Init();

        var quest = GameMetadata.DailyQuests[DailyQuestId];
        // Account is used without .account here, unlike the quest row classes.
        var questData = Account.DailyQuests.Find(q => q.ID == DailyQuestId);
        Title.text = quest.Title;
        if (questData.Progress >= quest.TargetValue)
            Description.text = "Daily Quest Complete!";
        else
            Description.text = string.Format("{0} [aaddff]({1}/{2})", quest.Description, questData.Progress, quest.TargetValue);

        DisplayUtils.FadeInMenu(this, 0.35f);
    }

    public override void OnClose()
    {
        base.OnClose();

        Debug.Log("Daily Quest Popup Closed");

        // Clears the flag set by Show or ShowDelayed.
        DisplayUtils.PopupAlertActive = false;
    }

    public void TweenCompleted()
    {
        Debug.Log("Daily Quest Popup Tween Completed");

        RemoveUI(_mID);
    }
}
