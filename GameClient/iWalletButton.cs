/*
 * Opens the treasure shop when an OnPress message reaches this object.
 */
using UnityEngine;

public class iWalletButton : MonoBehaviour {

    private void OnPress()
    {
        ShopMenu_Treasure.Show();
    }
}
