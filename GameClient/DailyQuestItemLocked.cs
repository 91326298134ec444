/*
 * Shows a locked quest slot with the castle rank that unlocks it and a gem price to unlock it
 * early.
 */
using UnityEngine;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class DailyQuestItemLocked : MonoBehaviour
{
    public UILabel Description;
    public UILabel UnlockCost;
    public iButton UnlockNow;

    public void Set()
    {
        // The rank is three times the current limit; for example, a DailyQuestLimit of 2 shows
        // "Castle Rank 6".
        Description.text = string.Format("Unlocks at Castle Rank {0}", Account.account.DailyQuestLimit * 3);
        UnlockCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + DailyQuest.EarlyUnlockSlotCost.ToString();
        // No _ID is set, unlike the other quest rows, because the action is not tied to a quest.
        UnlockNow._TYPE = "unlockSlot";
    }

    public void SetTapped()
    {
        UnlockNow.gameObject.SetActive(false);
    }
}
