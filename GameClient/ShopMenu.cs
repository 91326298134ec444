/*
 * Shop hub screen. Show opens it only while no instance is registered, and Init registers that
 * instance, stores "Shop" under the "LastMenu" key in PlayerPrefs, creates the quick tab and tells
 * the tutorial the shop was entered. Each button press plays a click sound and then opens a
 * sub-shop page, shows an alert or returns to the main menu.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

/// <summary>
/// Shop hub. It routes each button to a sub-shop page or to an alert.
/// </summary>
public class ShopMenu : iManager {
    #region Managed Singleton
    /// <summary>
    /// Set in Init; Show checks it so pressing the shop button again does not open a second copy.
    /// </summary>
    public static ShopMenu ActiveInstance;
    #endregion
    /// <summary>
    /// Declared but never read in this class.
    /// </summary>
    public static string MenuToReturnTo = "MainMenu";
    public static void Show() {
        if (ActiveInstance == null) {
            DisplayUI("ShopMenu");
        }
    }

    public static void Hide() {
        if (ActiveInstance != null) {
            RemoveUI(ActiveInstance._mID);
        }
    }

    public override void Init() {
        base.Init();
        ActiveInstance = this;

        // Set Last Menu Viewed
        PlayerPrefs.SetString("LastMenu", "Shop");

        iQuickTab.Create();
        TutorialManager.Instance.EnterShop();
    }

    public override void OnClose() {
        base.OnClose();
    }

    void OnGotoBarracks() {
        BarracksMenu.Show();
    }

    public override void ButtonPressed(iButton button) {
        // The click sound plays for every press, including types that match no case below.
        SoundManager.ExecuteSoundEvent("MenuClick");
        if (button._CLASS == iManager.iCLASS.iButton) {
            switch (button._TYPE) {
                case "treasure":
                    ShopMenu_Treasure.Show();
                    break;
                case "customizations":
                    // No page opens for customizations; the player only sees this alert with a
                    // single Okay button.
                    DisplayUtils.ShowAlert("Customizations", "Customizations will allow users to purchase Banners which provide special global effects and add a level of customization to the user's account. This feature will be implemented at a future date.", "Okay");
                    break;
                case "battleBundles":
                    ShopMenu_Bundles.Show();
                    break;
                case "battleBoosts":
                    ShopMenu_BattleBoosts.Show();
                    break;
                case "battleFlags":
                    ShopMenu_BattleFlags.Show();
                    break;
                case "characters":
                    // Offers a shortcut to the barracks through OnGotoBarracks.
                    iAlert.ShowAlert("Deprecated.", "This menu no longer exists and characters are now purchased through the barracks directly.", "Go to\nBarracks", OnGotoBarracks);
                    break;
                case "backButton":
                    // Opens the main menu; this class does not use MenuToReturnTo to choose the
                    // target.
                    MainMenu.Show();
                    break;
                default:
                    break;

            }
        }
    }

    /// <summary>
    /// A context press is handled the same way as a normal press.
    /// </summary>
    public override void ButtonContextPressed(iButton button) {
        ButtonPressed(button);
    }

}
