/*
 * A shop sub-menu whose Init runs the base setup and creates the quick tab. Its only handled
 * button, "backButton", shows ShopMenu, and context presses are forwarded to ButtonPressed, so
 * they behave the same.
 */
using UnityEngine;

public class ShopMenu_Armory : iManager {

    public static string MenuToReturnTo = "ShopMenu";

    public override void Init()
    {
        base.Init();
        iQuickTab.Create();
    }

    public override void OnClose() {
        base.OnClose();
    }

    public override void ButtonPressed(iButton button) {
        if (button._CLASS == iManager.iCLASS.iButton) {
            switch (button._TYPE) {                
                case "backButton":
                    ShopMenu.Show();                  
                    break;
                default:
                    break;

            }
        }
    }

    public override void ButtonContextPressed(iButton button) {
        ButtonPressed(button);
    }

}
