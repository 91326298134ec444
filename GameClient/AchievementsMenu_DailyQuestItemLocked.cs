/*
 * Fills a locked daily-quest slot with text built from the account's quest limit and the fixed
 * early-unlock cost, and SetTapped hides the unlock button.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class AchievementsMenu_DailyQuestItemLocked : MonoBehaviour
{
    public LocalizedText Description;
    public LocalizedText UnlockCost;

    public GameObject UnlockNow;

    public void Set()
    {
        Description.SetText(5, 0, Account.account.DailyQuestLimit * 3);
        UnlockCost.SetText(DailyQuest.EarlyUnlockSlotCost.ToString());
    }

    public void SetTapped()
    {
        UnlockNow.gameObject.SetActive(false);
    }
}
