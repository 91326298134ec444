using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

/// <summary>
/// Results screen after a world event battle: victory or defeat, rounds and troop state, then one
/// reward node per reward the server granted, each opened by a tap. Continue returns to the world
/// event.
/// </summary>
public class BattleResults_WorldEvent : UI_Menu
{
    #region Public Members
    public LocalizedText Rounds;
    public LocalizedText TroopDetails;
    public GameObject Victory;
    public GameObject Defeat;
    public GameObject RewardTemplate;
    public GameObject ContinueButton;

    private static BattleResults_WorldEvent ActiveInstance;
    #endregion

    #region Private Members
    /// <summary>
    /// Static so Show can store the results before Display builds the screen.
    /// </summary>
    private static BattleResultsModel cachedResults;
    private List<BattleResults_WorldEvent_Reward> rewardNodes = new List<BattleResults_WorldEvent_Reward>();
    #endregion

    #region Creation Methods
    public static void Show(BattleResultsModel results)
    {
        cachedResults = results;

        if (ActiveInstance != null) { return; }

        UI_Menu.Display("BattleResults_WorldEvent");
    }
    #endregion

    #region Unity Methods
    protected override void Awake()
    {
        base.Awake();
        ActiveInstance = this;

        RewardTemplate.SetActive(false);
        ContinueButton.SetActive(false);

        Victory.SetActive(cachedResults.Victory);
        Defeat.SetActive(!cachedResults.Victory);
        Rounds.SetText(cachedResults.Rounds.ToString());
        TroopDetails.SetText(cachedResults.PlayerLosses.Count > 0 ? "Revive Lost Troops:" : "Flawless Victory!");

        BattleResultsAccountModel player = cachedResults.GetAccountModel(Account.AccountID);
        if (player != null && player.Rewards != null)
        {
            foreach (BattleRewardModel reward in player.Rewards)
            {
                GameObject go = Instantiate(RewardTemplate) as GameObject;
                go.SetActive(true);
                Transform t = go.transform;
                t.SetParent(RewardTemplate.transform.parent);
                t.localPosition = RewardTemplate.transform.localPosition;
                t.localScale = RewardTemplate.transform.localScale;

                BattleResults_WorldEvent_Reward node = go.GetComponent<BattleResults_WorldEvent_Reward>();
                node.Set(reward);
                rewardNodes.Add(node);
            }
        }

        StartCoroutine(ShowRewards());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (ActiveInstance == this) ActiveInstance = null;

        // Closing the results leaves the battle: its HUD and loaded objects go.
        if (BattleManager.Instance != null) BattleManager.Instance.OnClose();
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Continue appears once every reward has been opened; with no rewards, at once.
    /// </summary>
    IEnumerator ShowRewards()
    {
        if (cachedResults.Victory)
        {
            LeanTween.scale(Victory, Vector3.one, 0.25f).setFrom(Vector3.one * 5);
            SoundManager.ExecuteSoundEvent("OnResults");
        }
        else
        {
            LeanTween.scale(Defeat, Vector3.one, 0.25f).setFrom(Vector3.one * 5);
        }

        yield return new WaitForSeconds(0.25f);

        foreach (BattleResults_WorldEvent_Reward node in rewardNodes)
        {
            node.ShowRewards();
        }

        while (rewardNodes.Exists(n => !n.HasReceivedReward))
        {
            yield return null;
        }

        ContinueButton.SetActive(true);
    }
    #endregion

    #region Button Handlers
    public void OnContinueTapped()
    {
        SoundManager.ExecuteSoundEvent("MenuClick");
        TutorialManager.InBattle = false;
        WorldEventMenu.Show();
        Close();
    }
    #endregion
}
