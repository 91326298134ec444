/*
 * Shows an alliance raid reward in a modal. Show stores the reward and completion callback in
 * static fields, then displays the menu; Awake reads them to fill in the encounter name, stage
 * text, battle-type icon and banner, and starts the slide-in. Claiming opens a chest modal, and
 * when that finishes the content slides out, the stored callback runs and the menu closes.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AllianceRewardModal : UI_Menu
{
    public GameObject Background;
    public GameObject Content;

    public LocalizedText Stage;
    public LocalizedText EncounterName;
    public RawImage Banner;
    public Image BattleType;

    private bool isReady;

    /// <summary>
    /// Awake dereferences this without a null check, so Show must run before an instance wakes.
    /// </summary>
    private static AllianceRewardDataModel cachedReward;
    private static Action cachedCompletionHandler;

    public static AllianceRewardModal ActiveInstance;

    public AllianceRewardModal() { }

    public static void Show(AllianceRewardDataModel reward, Action completionHandler)
    {
        // Only one modal can be active, so a second Show is dropped along with its reward and
        // handler.
        if(ActiveInstance != null)
        {
            return;
        }

        cachedReward = reward;
        cachedCompletionHandler = completionHandler;

        Display("AllianceRewardModal", false);
    }

    public static void Hide()
    {
        if(ActiveInstance == null)
        {
            return;
        }

        (ActiveInstance as AllianceRewardModal).Close();
    }

    protected override void Awake()
    {
        base.Awake();

        // Closes any instance still registered before this one replaces it as ActiveInstance.
        Hide();

        ActiveInstance = this;

        AllianceRaidEncounter encounter = null;
        // SourceId is tried as a dictionary key first, then matched against each encounter's
        // NameId; if neither matches, the authored text, icon and banner stay as they are.
        if(GameMetadata.AllianceRaidEncounters.ContainsKey(cachedReward.SourceId))
        {
            encounter = GameMetadata.AllianceRaidEncounters[cachedReward.SourceId];
        }
        else
        {
            foreach(AllianceRaidEncounter e in GameMetadata.AllianceRaidEncounters.Values)
            {
                if (e.NameId == cachedReward.SourceId)
                {
                    encounter = e;
                    break;
                }
            }
        }

        if(encounter != null)
        {
            EncounterName.SetText(encounter.NameId);
            // Battle types other than boss and horde leave Stage and the icon unchanged.
            switch (encounter.BattleType)
            {
                case BattleTypes.boss:
                    Stage.SetText(21);
                    BattleType.sprite = SpriteMap.GetSprite("icon_boss_flat");
                    break;
                case BattleTypes.horde:
                    Stage.SetText(22);
                    BattleType.sprite = SpriteMap.GetSprite("icon_horde_flat");
                    break;
            }

            DisplayUtils.SetRegionBanner(encounter.BannerId, Banner, false);
        }

        DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
        // Starts the content two screen heights above its resting position; OpenSequence moves it
        // back to zero.
        Content.transform.localPosition = Vector3.up * (Screen.height * 2.0f);
        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        isReady = false;

        LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);

        yield return new WaitForSeconds(0.2f);

        LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);

        yield return new WaitForSeconds(0.3f);

        // Claiming is accepted only after both tweens, about 0.5 seconds in.
        isReady = true;

    }

    private IEnumerator CloseSequence(bool returnToBattle = false)
    {
        isReady = false;

        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2.0f), 0.3f).setEase(LeanTweenType.easeInQuad);

        yield return new WaitForSeconds(0.2f);

        LeanTween.alpha(Background.gameObject, 0.0f, 0.25f);

        yield return new WaitForSeconds(0.3f);

        // The handler runs once the 0.5-second exit has played, before Close.
        if(cachedCompletionHandler != null)
        {
            cachedCompletionHandler.Invoke();
        }

        Close();
    }

    private void OnAllianceRewardCompleted()
    {
        StartCoroutine(CloseSequence(false));
    }

    public void OnClaimTapped()
    {
        if(!isReady)
        {
            return;
        }
        // Cleared first, so repeated taps cannot open more chest modals.
        isReady = false;
        ModalChest.Show(cachedReward.Chest, true, OnAllianceRewardCompleted, false);
    }
}
