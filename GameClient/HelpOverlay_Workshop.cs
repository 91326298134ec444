/*
 * Help overlay for the workshop screen, built like the barracks overlay. Show replaces any
 * existing overlay, and Awake enables the crate and selection help panels only when the active
 * WorkshopMenu has that panel at local x 0.
 */
using UnityEngine;

using TorlaNex.AppUtilities;

public class HelpOverlay_Workshop : UI_Menu
{
	public GameObject
		CratePanel,
		SelectedPanel;

	private static HelpOverlay_Workshop ActiveInstance;

	//Constructors
	public static void Show()
	{
		if (ActiveInstance != null)
		{
			Destroy(ActiveInstance.gameObject);
		}

		UI_Menu.Display("HelpOverlay_Workshop", false); //Instantiate a Unity Prefab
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

		this.SelectedPanel.SetActive(
			WorkshopMenu.ActiveInstance != null && WorkshopMenu.ActiveInstance.SelectionPanel.transform.localPosition.x == 0);
		this.CratePanel.SetActive(
			WorkshopMenu.ActiveInstance != null && WorkshopMenu.ActiveInstance.CratePanel.transform.localPosition.x == 0);
	}

	public void OnCloseTapped()
	{
		Close();
	}
}
