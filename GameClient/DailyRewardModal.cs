using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// The daily reward: a row of slot reels spins, the player picks a settled reel, and the reward
/// the server granted (a battle boost) is revealed and collected.
/// </summary>
public class DailyRewardModal : UI_Menu
{
	public RawImage RewardIcon;
	public LocalizedText RewardName;
	public GameObject RewardPanel;
	public GameObject CollectButton;

	public static DailyRewardModal ActiveInstance;

	/// <summary>
	/// Static because Show runs before the instance exists.
	/// </summary>
	private static int cachedRewardId;
	private ModalDailyReward_SlotNode[] slots = new ModalDailyReward_SlotNode[0];
	private bool collected;

	/// <summary>
	/// True once no reel is spinning any more, so a settled reel may be picked.
	/// </summary>
	public static bool AllReady
	{
		get { return ActiveInstance != null && ActiveInstance.slots.All(s => !s.isSpinning); }
	}

	public static void Show(int rewardId)
	{
		cachedRewardId = rewardId;

		if (ActiveInstance != null)
		{
			return;
		}

		UI_Menu.Display("DailyRewardModal", false);
	}

	protected override void Awake()
	{
		base.Awake();
		ActiveInstance = this;

		RewardPanel.SetActive(false);
		CollectButton.SetActive(false);

		string name = GameMetadata.BattleBoosts.ContainsKey(cachedRewardId) ? GameMetadata.BattleBoosts[cachedRewardId].Name : string.Empty;
		RewardName.SetText(name);
		DisplayUtils.SetBattleBoostIcon(cachedRewardId, RewardIcon);

		// The reels start one after another, a quarter second apart.
		slots = GetComponentsInChildren<ModalDailyReward_SlotNode>(true);
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].Reset(i * 0.25f);
		}

		// Without reels the reward shows at once.
		if (slots.Length == 0)
		{
			RewardSelected();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (ActiveInstance == this) ActiveInstance = null;
	}

	/// <summary>
	/// A reel started spinning: the reward stays hidden until one is picked.
	/// </summary>
	public void SpinningHasStarted()
	{
		RewardPanel.SetActive(false);
		CollectButton.SetActive(false);
	}

	public void RewardSelected()
	{
		SoundManager.ExecuteSoundEvent("Purchase");
		RewardPanel.SetActive(true);
		CollectButton.SetActive(true);
	}

	/// <summary>
	/// The reward is added once, as one battle boost.
	/// </summary>
	public void OnCollectTapped()
	{
		if (collected)
			return;

		collected = true;
		Account.AddBattleBoost(cachedRewardId, 1);
		Close();
	}
}
