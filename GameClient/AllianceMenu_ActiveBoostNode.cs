/*
 * Shows an active alliance boost's icon and a countdown that updates once a second. Set ignores
 * unknown boost ids, caches the id and starts the timer coroutine. When the account stops
 * reporting the boost as active, the coroutine ends and asks the open alliance menu to rebuild its
 * active boosts.
 */
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class AllianceMenu_ActiveBoostNode : MonoBehaviour
{
    public RawImage Graphic;
    public LocalizedText Timer;

    private int cachedBoostId;

    public void Set(int boostId)
    {
        if (!GameMetadata.AllianceBoosts.ContainsKey(boostId))
            return;

        var boost = GameMetadata.AllianceBoosts[boostId];

        DisplayUtils.SetAllianceBoostIcon(boost, Graphic);

        // Cleared first, because the coroutine only writes the timer while the boost is still
        // active.
        Timer.SetText(" ");

        cachedBoostId = boostId;
        
        StartCoroutine(UpdateTimer());
    }

    private IEnumerator UpdateTimer()
    {
        while (true)
        {
            if (Account.HasActiveAllianceBoost(cachedBoostId))
            {
                var boost = GameMetadata.AllianceBoosts[cachedBoostId];
                var boostData = Account.Alliance.Boosts[cachedBoostId];

                // Remaining seconds are the duration minus the whole seconds since start, so a
                // 3600 duration with 600 s elapsed gives 3000.
                var timeRemaining = boost.Duration - (int)(ServerTime.Now - boostData.StartTime).TotalSeconds;
            
                Timer.SetText("<color=#99ff99ff>{0}</color>", 0, 
                    DisplayUtils.ConvertSecondsToTimeString(timeRemaining));
                
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                break;
            }
        }

        if (AllianceMenu.ActiveInstance != null)
        {
            AllianceMenu.ActiveInstance.RebuildActiveBoosts();
        }
    }
}
