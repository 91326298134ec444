/*
 * Blocking menu for a locked account. Show displays it only if no instance exists, Awake records
 * the instance for Hide, and the single exit action quits the application.
 */
using UnityEngine;

using TorlaNex.AppUtilities;
using TorlaNex.Authentication.Client.Models;

using PV = UnityEngine.PlayerPrefs;

public class LockedAccountMenu : UI_Menu
{
	public static LockedAccountMenu ActiveInstance;

	//Constructors
	public static void Show()
	{
		if (ActiveInstance != null)
		{
			return;
		}

		UI_Menu.Display("LockedAccountMenu", true); //Instantiate a Unity Prefab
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
	}

	//Event Handlers
	public void OnExitTapped()
	{
		Application.Quit();
	}
}
