/*
 * Modal menu shown after a lost connection. Show creates it only when no instance exists, and
 * Awake registers it and unloads the current battle. The player can then either reconnect or quit
 * the application.
 */
using UnityEngine;

using TorlaNex.AppUtilities;

using PV = UnityEngine.PlayerPrefs;

public class DisconnectedMenu : UI_Menu
{
	public static DisconnectedMenu ActiveInstance;

	private bool isReady = true;

	//Constructors
	public static void Show()
	{
		if (ActiveInstance != null)
		{
			return;
		}

		UI_Menu.Display("DisconnectedMenu", true); //Instantiate a Unity Prefab
	}

	public static void Hide()
	{
		if (ActiveInstance == null)
		{
			return;
		}

		ActiveInstance.Close();
	}

	//Unity Runtime
	protected override void Awake()
	{
		base.Awake();
		ActiveInstance = this;
		ModalWaitScreen.Hide();
		ActiveInstance = this;
		isReady = true;

		//Make sure current Battle has been cleared
		BattleManager.Unload();
	}

	//Events
	private void Reconnect()
	{
		// Cleared first so that a second tap during reconnection is ignored by both tap handlers.
		isReady = false;
		SoundManager.ExecuteSoundEvent("ModalMenuClick");
		Game.ResetNetworking();
		Close();
	}

	private void ResetReady()
	{
		isReady = true;
	}

	public void OnReconnectTapped()
	{
		if (isReady == false)
		{
			return;
		}

		Reconnect();
	}

	public void OnCloseTapped()
	{
		if (isReady == false)
		{
			return;
		}

		Application.Quit();
	}
}
