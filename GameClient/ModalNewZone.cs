/*
 * Announces a zone with its name, description and banners. Unless ignoreLimiter is set, Show skips
 * zones already recorded in PlayerPrefs by running the callback at once. Otherwise it stores the
 * zone, callback and forced flag in static fields for Init. Init marks the zone as seen and fills
 * the dialog, and CloseSequence runs the callback, removes the UI and may start the first-battle
 * tutorial step.
 */
using UnityEngine;
using System;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalNewZone : iManager
{
    public UILabel Name;
    public UILabel Flavor;
    public UILabel Header;
    public UISprite ZoneBanner;
    public UISprite CharacterBanner;
    public UISprite ZoneFlag;
    public UISprite Background;
    public UISprite Modal;
    public GameObject Content1;
    public GameObject Content2;
    public GameObject ContinueButton;

    public static Zone zone;
    public static Action cachedCallbackFunction;
    /// <summary>
    /// True when the dialog was opened with ignoreLimiter; Init then leaves the header empty
    /// instead of showing "Now Entering:".
    /// </summary>
    public static bool _forced;
    /// <summary>
    /// Set on the first continue or background press so later presses do not start CloseSequence
    /// again.
    /// </summary>
    private bool _closing;

    public static void Show(int zoneId, Action callbackFunction)
    {
        Show(zoneId, callbackFunction, false);
    }

    public static void Show( int zoneId, Action callbackFunction, bool ignoreLimiter )
    {
        // The tutorial is closed on every call, before the id check, even when no dialog opens.
        TutorialUI.CloseTutorial(false);
        // An unknown zone id logs and returns without running the callback.
        if (!GameMetadata.Zones.ContainsKey(zoneId))
        {
            DisplayUtils.LogError("ModalNewZone.Show : Zone does not exist with Id[" + zoneId + "]");
            return;
        }

        if (PlayerPrefs.HasKey("NZ_" + zoneId) && !ignoreLimiter)
        {
            if (callbackFunction != null)
                callbackFunction();
            return;
        }

        _forced = ignoreLimiter;
        zone = GameMetadata.Zones[zoneId];
        cachedCallbackFunction = callbackFunction;
        DisplayUI("ModalNewZone", -4.6f,false);
    }

    public override void Init()
    {
        base.Init();
        _closing = false;

        if (zone == null)
        {
            DisplayUtils.LogError("ModalNewZone.Init : zone is null.");
            RemoveUI(_mID);
            return;
        }
        Header.text = _forced ? string.Empty : "Now Entering:";
        Background.alpha = 0f;
        Modal.alpha = 0f;

        Content1.transform.localPosition = Vector3.up * Screen.height * 2;
        Content2.transform.localPosition = Vector3.up * Screen.height * 2;

        PlayerPrefs.SetInt("NZ_" + zone.ID, 1);
       
        Name.text = zone.Name;
        Flavor.text = zone.Description;
        // Default atlas and sheet pair for the character banner; zone names the switch does not
        // list keep this pair.
        string characterAtlasId = "bC1";
        string characterAtlasSheetId = "bC1_47";
        switch (zone.Name)
        {
            case "The Watchtower":
                characterAtlasId = "bC1";
                characterAtlasSheetId = "bC1_46";
                break;
            case "Goblin Gulch":
                characterAtlasId = "bC2";
                characterAtlasSheetId = "bC2_75";
                break;
            case "Crumbling Gate":
                characterAtlasId = "bC1";
                characterAtlasSheetId = "bC1_49";
                break;
            case "The Crossroads":
                characterAtlasId = "bC1";
                characterAtlasSheetId = "bC1_48";
                break;
            case "Castle Ruin":
                characterAtlasId = "bC1";
                characterAtlasSheetId = "bC1_50";
                break;
            case "Banditwood":
                characterAtlasId = "bC1";
                characterAtlasSheetId = "bC1_47";
                break;
            default:
                break;
        }
        // The region banner comes from the last mission listed for the zone. With no missions,
        // both banners are hidden.
        if (zone.MissionIDs != null && zone.MissionIDs.Count > 0)
        {
            var mission = GameMetadata.Missions[zone.MissionIDs[zone.MissionIDs.Count - 1]];
            DisplayUtils.SetRegionBanner(mission.RegionAtlasID, mission.RegionBannerID, ZoneBanner);
            DisplayUtils.SetBanner(characterAtlasId, characterAtlasSheetId, CharacterBanner);
            CharacterBanner.MakePixelPerfect();
        }
        else
        {
            ZoneBanner.enabled = false;
            CharacterBanner.enabled = false;
        }
        StartCoroutine(OpenSequence());
    }

    /// <summary>
    /// The modal layer fades to full opacity here, where the enemy dialog uses half. Continue
    /// appears 0.7 seconds after opening starts.
    /// </summary>
    private IEnumerator OpenSequence()
    {
        ContinueButton.SetActive(false);

        TweenAlpha.Begin(Background.gameObject, 0.25f, 1f);
        TweenAlpha.Begin(Modal.gameObject,0.25f,1f);

        yield return new WaitForSeconds(0.2f);

        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.up * Screen.height * 2;

        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.zero;
        tpc2.from = Vector3.up * Screen.height * 2;

        yield return new WaitForSeconds(0.5f);

        ContinueButton.SetActive(true);
    }

    /// <summary>
    /// Slides both panels two screen heights down, fades the layers out, runs the callback and
    /// removes the UI about 0.5 seconds in. It calls FirstBattleMap only when the current mission
    /// is 1 and SequenceTutOver is false.
    /// </summary>
    private IEnumerator CloseSequence()
    {
        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.to = Vector3.up * Screen.height * -2;
        tpc1.from = Vector3.zero;

        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.up * Screen.height * -2;
        tpc2.from = Vector3.zero;

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        TweenAlpha.Begin(Modal.gameObject, 0.25f, 0f);

        yield return new WaitForSeconds(0.3f);

        if (cachedCallbackFunction != null)
            cachedCallbackFunction();

        RemoveUI(_mID);
        if (Account.CurrentMission != 1 || TutorialManager.Instance.SequenceTutOver)
        {
            yield break;
        }

        TutorialManager.Instance.FirstBattleMap();
    }
    #region Event Handlers

    /// <summary>
    /// Every press plays the click sound; the _closing check keeps a second press from starting
    /// another close.
    /// </summary>
    public override void ButtonPressed(iButton button)
    {
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        switch (button._TYPE)
        {
            case "modal":
            case "continue":
                if (_closing)
                    break;
                _closing = true;
                StartCoroutine(CloseSequence());
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }


    #endregion
}
