/*
 * Fills a log row for one raid encounter result. It looks up the encounter and then its raid in
 * metadata for the names and banner, and shows a green or red result label depending on victory.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class AllianceMenu_RaidEncounterLogNode : MonoBehaviour
{
    public LocalizedText RaidName;
    public LocalizedText EncounterName;
    public LocalizedText Result;

    public RawImage Banner;

    public void Set(AllianceRaidEncounterLogData data)
    {
        // The raid is reached through the encounter's RaidId, so the log entry only needs the
        // encounter id.
        var encounter = GameMetadata.AllianceRaidEncounters[data.EncounterId];
        var raid = GameMetadata.AllianceRaids[encounter.RaidId];

        RaidName.SetText(raid.NameId);
        EncounterName.SetText(encounter.NameId);
        
        DisplayUtils.SetRegionBanner(encounter.BannerId, Banner);

        if (data.Victory)
        {
            Result.SetText("<color=#aaffaa>{0}</color>", 0, Localization.GetString(305));
        }
        else
        {
            Result.SetText("<color=#ffaaaa>{0}</color>", 0, Localization.GetString(304));
        }
    }
}
