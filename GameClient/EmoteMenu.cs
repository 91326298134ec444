using UnityEngine;

/// <summary>
/// Emote picker of the battle HUDs: the tapped emote of the account's active package is sent to
/// the opponent and shown over the player's side.
/// </summary>
public class EmoteMenu : UI_Menu
{
	private static EmoteMenu ActiveInstance;

	public static void Show()
	{
		if (ActiveInstance != null)
		{
			return;
		}

		UI_Menu.Display("EmoteMenu", false);
	}

	protected override void Awake()
	{
		base.Awake();
		ActiveInstance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (ActiveInstance == this) ActiveInstance = null;
	}

	/// <summary>
	/// Each emote button of the prefab passes its emote id.
	/// </summary>
	public void OnEmoteTapped(int emoteId)
	{
		int packageId = Account.ActiveEmotePackage;

		GameOperations.DisplayEmote(packageId, emoteId);

		// The opponent shows it when the server relays it; the player's own HUD shows it now.
		if (APBattleHUD.instance != null)
		{
			DisplayUtils.LoadEmote(APBattleHUD.instance.PlayerEmote, packageId, emoteId);
			APBattleHUD.instance.StartCoroutine(APBattleHUD.instance.StartEmoteDelay());
		}
		BattleEvents.DisplayEmote(Account.AccountID, packageId, emoteId);

		Close();
	}

	public void OnCloseTapped()
	{
		Close();
	}
}
