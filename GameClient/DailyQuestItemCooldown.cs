/*
 * Shows a daily-quest slot that is waiting to activate: a countdown plus a gem-cost button to
 * start it early. After one immediate update, a coroutine refreshes the labels every second. When
 * no time remains, or no record exists, it asks the menu to rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class DailyQuestItemCooldown : MonoBehaviour
{
    public UILabel Description;
    public UILabel UnlockCost;
    public iButton UnlockNow;

    private DailyQuestData cachedData;

    public void Set(int questId)
    {
        UnlockNow._TYPE = "startNow";
        UnlockNow._ID = questId;

        // If the account has no quest with this id, this is null. The first UpdateData then
        // requests a rebuild, and the coroutine loop exits at once.
        cachedData = Account.account.DailyQuests.Find(i => i.ID == questId);
       
        UpdateData();
        StartCoroutine(UpdateDataRoutine());
    }

    public IEnumerator UpdateDataRoutine()
    {
        // Nothing here clears cachedData, so the loop runs as long as the component's coroutine
        // does. It keeps requesting a rebuild every second after the countdown ends.
        while (cachedData != null)
        {
            yield return new WaitForSeconds(1);
            UpdateData();
        }
    }

    private void UpdateData()
    {
        if (cachedData == null || cachedData.TimeRemainingUntilActivated.TotalSeconds <= 0)
        {
            DailyQuestMenu.RegisterRebuild();
        }
        else
        {
            Description.text = string.Format("will be available in {0}.", DataUtils.TimeSpanToShortString(cachedData.TimeRemainingUntilActivated));
            UnlockCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + DailyQuest.EarlyActivationCost.ToString();
        }
    }

    public void SetTapped()
    {
        UnlockNow.gameObject.SetActive(false);
    }
}
