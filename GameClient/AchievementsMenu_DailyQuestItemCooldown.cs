/*
 * Shows a countdown for a daily quest that is not yet active, and refreshes the text once a second
 * through a coroutine. When the cached quest is missing or has no time left, it asks the
 * achievements menu to rebuild instead of writing the text.
 */
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class AchievementsMenu_DailyQuestItemCooldown : MonoBehaviour
{
    public LocalizedText Description;

    private DailyQuestData cachedData;
    
    public void Set(int questId)
    {
        cachedData = Account.account.DailyQuests.Find(i => i.ID == questId);

        // Runs once right away so the text is correct before the first one-second wait.
        UpdateData();
        StartCoroutine(UpdateDataRoutine());
    }
    
    public IEnumerator UpdateDataRoutine()
    {
        while (cachedData != null)
        {
            yield return new WaitForSeconds(1.0f);

            UpdateData();
        }
    }

    private void UpdateData()
    {
        if (cachedData == null || cachedData.TimeRemainingUntilActivated.TotalSeconds <= 0.0)
        {
            AchievementsMenu.RegisterRebuild();
            return;
        }
        
        Description.SetText(6, 0, DisplayUtils.TimespanToLocalizedString(cachedData.TimeRemainingUntilActivated));
    }
}
