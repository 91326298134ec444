/*
 * Drives the world-event reward slot on the battle results screen. Set stores the reward,
 * ShowRewards plays a reveal that ends with a pulsing chest, and a tap through OnTapped opens the
 * chest modal before swapping in the real reward icon. The static isRewarding flag is shared by
 * every instance, so only one slot can be opening at a time, and ownsRewarding marks the instance
 * that raised it. CanReceiveReward and HasReceivedReward gate taps and end the pulse loop.
 */
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine.UI;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleResults_WorldEvent_Reward : MonoBehaviour
{
    public RawImage BaseRewardIcon;
    public RawImage ActionRewardIcon;
    public Slider ProgressBar;
    public GameObject Requirement;
    public GameObject RequirementHeader;
    public GameObject TapToOpen;

    public bool CanReceiveReward = false;
    public bool HasReceivedReward = false;
    bool sequenceReady = false;
    /// <summary>
    /// Shared across all instances: the slot being opened sets it, and that same slot clears it
    /// when it finishes or is destroyed.
    /// </summary>
    static bool isRewarding = false;
    bool ownsRewarding = false;
    BattleRewardModel cachedReward = null;

    private void Awake()
    {
        TapToOpen.SetActive(false);
        DisplayUtils.SetAlpha(BaseRewardIcon, 1);
        DisplayUtils.SetAlpha(ActionRewardIcon, 0);
        ProgressBar.value = 0;
    }

    public void Set(BattleRewardModel reward)
    {
        cachedReward = reward;
    }

    public void ShowRewards()
    {
        StartCoroutine(ShowRewards_Routine());
    }

    public void ReceiveReward()
    {
        StartCoroutine(ReceiveReward_Routine());
    }

    public IEnumerator ShowRewards_Routine()
    {
        Requirement.SetActive(false);
        RequirementHeader.SetActive(false);

        DisplayUtils.FadeUIObjectOpacity(
            BaseRewardIcon.gameObject,
            0,
            0.2f);

        LeanTween.alpha(ActionRewardIcon.gameObject, 1, 0.1f);
        yield return new WaitForSeconds(0.1f);

        LeanTween.alpha(Requirement, 0, 0.2f);
        LeanTween.alpha(RequirementHeader, 0, 0.2f);
        LeanTween.alpha(ActionRewardIcon.gameObject, 0, 0.2f);
        LeanTween.scale(ActionRewardIcon.gameObject, Vector3.one * 1.3f, 0.2f);
        LeanTween.scale(Requirement.gameObject, Vector3.one * 1.3f, 0.2f);
        LeanTween.scale(RequirementHeader.gameObject, Vector3.one * 1.3f, 0.2f);
        yield return new WaitForSeconds(0.2f);

        // The slot shows the Chest100 icon until the reward is received; the icon for
        // cachedReward.RewardId is applied only after the chest modal closes.
        DisplayUtils.SetWorldEventRewardIcon(WorldEventReward.Chest100, BaseRewardIcon);

        LeanTween.alpha(BaseRewardIcon.gameObject, 1, 0.4f);
        LeanTween.scale(BaseRewardIcon.gameObject, Vector3.one, 2).setFrom(Vector3.one * 0.1f).setEase(LeanTweenType.easeOutElastic);
        // This waits 1 second while the elastic scale tween runs for 2, so taps are accepted
        // before the bounce settles; the whole reveal takes 0.1 + 0.2 + 1 = 1.3 seconds.
        yield return new WaitForSeconds(1);

        CanReceiveReward = true;
        StartCoroutine(PulseReward_Routine());
    }

    public IEnumerator PulseReward_Routine()
    {
        TapToOpen.SetActive(true);

        Transform bt = BaseRewardIcon.transform;
        float counter = 0;
        while(CanReceiveReward && !HasReceivedReward)
        {
            // Scale swings between 0.97 and 1.03; counter advances 2 per second, so one full pulse
            // takes 2π / 2 ≈ 3.14 seconds.
            bt.localScale = Vector3.one + Vector3.one * 0.03f * Mathf.Sin(counter);
            counter += Time.deltaTime * 2;
            yield return null;
        }

        bt.localScale = Vector3.one;
    }

    public IEnumerator ReceiveReward_Routine()
    {
        TapToOpen.SetActive(false);

        LeanTween.alpha(BaseRewardIcon.gameObject, 0, 0.3f);
        LeanTween.scale(BaseRewardIcon.gameObject, new Vector3(1.5f, 1.5f, 1.0f), 0.3f);
        yield return new WaitForSeconds(0.3f);

        sequenceReady = false;
        // cachedReward must already have been supplied through Set. The modal calls NextSequence
        // when it is done, which releases the wait loop below.
        ModalChest.Show(cachedReward.RewardChest, true, NextSequence);

        while(!sequenceReady)
        {
            yield return null;
        }

        DisplayUtils.SetWorldEventRewardIcon((WorldEventReward)cachedReward.RewardId, BaseRewardIcon);

        BaseRewardIcon.transform.localScale = Vector3.one;
        LeanTween.alpha(BaseRewardIcon.gameObject, 1, 0.5f);
        yield return new WaitForSeconds(0.5f);

        // Clearing both flags lets another slot be opened; setting HasReceivedReward ends the
        // pulse loop and blocks further taps.
        isRewarding = false;
        ownsRewarding = false;
        HasReceivedReward = true;
    }

    private void NextSequence()
    {
        sequenceReady = true;
    }

    private void OnDestroy()
    {
        // Only the instance that raised the shared flag clears it, so destroying an idle slot
        // cannot unlock one that is being opened.
        if (ownsRewarding)
        {
            ownsRewarding = false;
            isRewarding = false;
        }
    }

    public void OnTapped()
    {
        if (!CanReceiveReward || HasReceivedReward || isRewarding)
        {
            return;
        }

        isRewarding = true;
        ownsRewarding = true;
        ReceiveReward();
    }
}
