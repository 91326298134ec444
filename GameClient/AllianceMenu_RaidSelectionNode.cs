/*
 * Fills a raid's selection card with its name and banner, then shows either a cooldown countdown
 * or three difficulty badges. Badge states follow the alliance's highest completed difficulty for
 * the raid: completed tiers turn green, the next tier unlocks and the rest are locked. Three
 * helpers restyle a badge by matching its child Graphic names Badge, Level and Lock, setting a
 * badge tint and showing or hiding the level and lock.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class AllianceMenu_RaidSelectionNode : MonoBehaviour
{
    public LocalizedText RaidName;
    public LocalizedText Info;
    
    public Image OnCooldown;
    
    public RawImage Banner;

    public GameObject Normal;
    public GameObject Heroic;
    public GameObject Champion;

    public void Set(AllianceRaid raid)
    {
        RaidName.SetText(raid.NameId);
        
        DisplayUtils.SetRegionBanner(raid.BannerId, Banner, false);

        var difficulty = 0;

        if (Account.Alliance.CompletedRaids.ContainsKey(raid.Id))
        {
            difficulty = Account.Alliance.CompletedRaids[raid.Id];
        }

        if (AllianceDataExtensions.RaidOnCooldown(Account.Alliance, raid.Id))
        {
            // Time elapsed since the cooldown time stored for this raid.
            var cooldown = ServerTime.Now - Account.Alliance.RaidCooldowns[raid.Id];
            // The raid's cooldown seconds pass through any RaidCooldown sale adjustment, and the
            // int cast drops any fraction.
            var cooldownTime = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.RaidCooldown,
                (int) raid.CooldownTime);

            // The remaining time is the adjusted cooldown minus the elapsed time, so a 7200 s
            // cooldown with 30 minutes elapsed leaves 5400 s, or 1.5 hours.
            Info.SetText(2379, 0, DisplayUtils.TimespanToLocalizedString(TimeSpan.FromSeconds(cooldownTime) - cooldown));
            OnCooldown.enabled = true;
            
            // All three tier badges are hidden while the raid is on cooldown.
            Normal.SetActive(false);
            Heroic.SetActive(false);
            Champion.SetActive(false);
        }
        else
        {
            Info.SetText(67);
            OnCooldown.enabled = false;
            
            Normal.SetActive(true);
            Heroic.SetActive(true);
            Champion.SetActive(true);
            
            Normal.GetComponentInChildren<LocalizedText>().SetText("I");
            Heroic.GetComponentInChildren<LocalizedText>().SetText("II");
            Champion.GetComponentInChildren<LocalizedText>().SetText("III");

            // Values below 1 or above 3 fall to the default case, which looks the same as having
            // no completion.
            switch (difficulty)
            {
                case 1:
                    SetCompleted(Normal);
                    SetUnlocked(Heroic);
                    SetLocked(Champion);
                    break;
                case 2:
                    SetCompleted(Normal);
                    SetCompleted(Heroic);
                    SetUnlocked(Champion);
                    break;
                case 3:
                    SetCompleted(Normal);
                    SetCompleted(Heroic);
                    SetCompleted(Champion);
                    break;
                default:
                    SetUnlocked(Normal);
                    SetLocked(Heroic);
                    SetLocked(Champion);
                    break;
            }
        }
    }

    /// <summary>
    /// Graphics with any name other than Badge, Level or Lock are left as they are.
    /// </summary>
    void SetUnlocked(GameObject node)
    {
        foreach (var graphic in node.GetComponentsInChildren<Graphic>())
        {
            switch (graphic.name)
            {
                case "Badge":
                    graphic.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case "Level":
                    graphic.SetAlpha(1.0f);
                    break;
                case "Lock":
                    graphic.SetAlpha(0.0f);
                    break;
            }
        }
    }
    
    void SetLocked(GameObject node)
    {
        foreach (var graphic in node.GetComponentsInChildren<Graphic>())
        {
            switch (graphic.name)
            {
                case "Badge":
                    // Locked badges are dimmed to 0.75 alpha, their level is hidden and their lock
                    // is shown.
                    graphic.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
                    break;
                case "Level":
                    graphic.SetAlpha(0.0f);
                    break;
                case "Lock":
                    graphic.SetAlpha(1.0f);
                    break;
            }
        }
    }
    
    void SetCompleted(GameObject node)
    {
        foreach (var graphic in node.GetComponentsInChildren<Graphic>())
        {
            switch (graphic.name)
            {
                case "Badge":
                    // The same green tint that completed tiers get on the raid difficulty node.
                    graphic.color = new Color(0.4f, 1.0f, 0.6f, 1.0f);
                    break;
                case "Level":
                    graphic.SetAlpha(1.0f);
                    break;
                case "Lock":
                    graphic.SetAlpha(0.0f);
                    break;
            }
        }
    }
}
