using UnityEngine;

/// <summary>
/// Help overlay whose hint panels mirror the parts of BattleHUD that are on screen when it opens.
/// </summary>
public class HelpOverlay_BattleHUD : UI_Menu
{
	public GameObject
		AbilityPanel,
		APPanel,
		EndTurnPanel,
		ForfeitPanel;

	private static HelpOverlay_BattleHUD ActiveInstance;

	//Constructors
	public static void Show()
	{
		// An open overlay is destroyed and rebuilt, so the hints follow the current HUD layout.
		if (ActiveInstance != null)
		{
			Destroy(ActiveInstance.gameObject);
		}

		UI_Menu.Display("HelpOverlay_BattleHUD", false); //Instantiate a Unity Prefab
	}

	//Unity Runtime
	protected override void Awake()
	{
		base.Awake();
		ActiveInstance = this;

		// Hints are chosen once, in Awake. With no BattleHUD, every hint stays hidden.
		BattleHUD hud = BattleHUD.ActiveInstance;
		this.AbilityPanel.SetActive(hud != null && hud.AbilityContainer.activeInHierarchy);
		this.APPanel.SetActive(hud != null && hud.APContainer.activeInHierarchy);
		this.EndTurnPanel.SetActive(hud != null && hud.EndTurnButton.activeInHierarchy);
		this.ForfeitPanel.SetActive(hud != null && hud.ForfeitButton.activeInHierarchy);
	}

	public void OnCloseTapped()
	{
		Close();
	}
}
