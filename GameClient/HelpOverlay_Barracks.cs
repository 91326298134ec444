/*
 * Help overlay for the barracks screen. Show destroys any existing overlay before displaying a new
 * one. Awake then turns on only the help panels that match what the active BarracksMenu is
 * currently showing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using TorlaNex.AppUtilities;

public class HelpOverlay_Barracks : UI_Menu
{
	public GameObject
		CratePanel,
		SelectedPanel,
		SelectedPanel_Evolve;

	private static HelpOverlay_Barracks ActiveInstance;

	//Constructors
	public static void Show()
	{
		if (ActiveInstance != null)
		{
			Destroy(ActiveInstance.gameObject);
		}

		UI_Menu.Display("HelpOverlay_Barracks", false); //Instantiate a Unity Prefab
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

		// A panel counts as showing when its local x position is exactly 0. With no BarracksMenu
		// open, all three help panels stay hidden.
		this.SelectedPanel.SetActive(
			BarracksMenu.ActiveInstance != null && 
			BarracksMenu.ActiveInstance.SelectionPanel.transform.localPosition.x == 0		/* Selection Panel Is Showing*/);
		this.SelectedPanel_Evolve.SetActive(
			BarracksMenu.ActiveInstance != null && 
			BarracksMenu.ActiveInstance.EvolveButton.activeInHierarchy						/* Evolution Button Is Showing*/);
		this.CratePanel.SetActive(
			BarracksMenu.ActiveInstance != null && 
			BarracksMenu.ActiveInstance.CratePanel.transform.localPosition.x == 0			/* Crate Panel Is Showing*/);
	}

	public void OnCloseTapped()
	{
		Close();
	}
}
