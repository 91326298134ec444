/*
 * Lists the shop bundles the player has not purchased and starts a bundle purchase. RebuildShop
 * asks ShopBundle.GetBundleInfo for every ShopBundleTypes value, drops nulls and purchased
 * bundles, and orders the rest by cost. It clones BundleTemplate for each remaining bundle and
 * shows SoldOut when none remain. A bundle press stores its ID in selectedBundle and opens
 * PurchaseBundleConfirmation, which is given PurchaseBundle to send the request.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopMenu_Bundles : iManager {
    public UILabel SoldOut;
    public GameObject BundleTemplate;
    public nui_AutoSizedGridOrdered Grid;

    #region Managed Singleton
    public static ShopMenu_Bundles ActiveInstance;
    #endregion
    public static string MenuToReturnTo = "ShopMenu";
    public static void Show() {
        if (ActiveInstance == null) {
            DisplayUI("ShopMenu_Bundles");
        }
    }

    public override void Init() {
        base.Init();
        iQuickTab.Create();
        ActiveInstance = this;

        BundleTemplate.SetActive(false);
        RebuildShop();
    }

    public override void OnClose() {
        base.OnClose();
    }

    /// <summary>
    /// -1 means no bundle is selected; a "bundle" press sets it, and PurchaseBundle reads it.
    /// </summary>
    int selectedBundle = -1;
    public void RebuildShop() {
        foreach (Transform tObj in Grid.objects) {
            if (tObj != null) {
                Destroy(tObj.gameObject);
            }
        }
        List<Transform> objects = new List<Transform>();

        // Load in:
        List<ShopBundle> bundles = new List<ShopBundle>();

        // Makes one lookup per ShopBundleTypes value; null results are filtered out in the loop
        // below.
        foreach (var bundle in System.Enum.GetValues(typeof(ShopBundleTypes))) {
            bundles.Add(ShopBundle.GetBundleInfo((ShopBundleTypes)bundle));
        }

        int countBundlesRemaining = 0;

        // Where removes nulls before OrderBy reads Cost. Bundles with equal cost keep enumeration
        // order because OrderBy is a stable sort.
        foreach (ShopBundle bundle in bundles.Where(i => i != null).OrderBy(i => i.Cost)) {
            if (bundle == null)
                continue;

            // Do not show if the user already purchased this bundle
            if (Account.account.PurchasedBundles.Contains(bundle.BundleType))
                 continue;

            // Counts only bundles that get a node, which drives the SoldOut label below.
            countBundlesRemaining++;
            
            GameObject obj = Instantiate(BundleTemplate) as GameObject;
            obj.SetActive(true);
            obj.transform.parent = BundleTemplate.transform.parent;
            obj.transform.localPosition = BundleTemplate.transform.localPosition;
            obj.transform.localScale = BundleTemplate.transform.localScale;
            objects.Add(obj.transform);

            iShopBundle node = obj.GetComponent<iShopBundle>();
            if (node != null) {
                node.Set((ShopBundleTypes)bundle.BundleType);
                node._Owner = this;
                node._TYPE = "bundle";
            }
        }

        // Toggle the sold out/empty table text if all items are gone
        SoldOut.enabled = countBundlesRemaining <= 0;

        Grid.objects = objects.ToArray();
        Grid.repositionNow = true;
    }

    void OnShopBundlePurchased() {
        RebuildShop();
    }

    void PurchaseBundle () {
        // Does nothing while no bundle is selected.
        if (selectedBundle < 0)
            return;

        GameOperations.RequestPurchaseShopBundle(selectedBundle);
    }

    public override void ButtonPressed(iButton button) {
        if (button._CLASS == iManager.iCLASS.iButton) {
            switch (button._TYPE) {                
                case "bundle":
                    // Unlike back and home, a bundle press plays no click sound here.
                    this.selectedBundle = button._ID;
                    PurchaseBundleConfirmation.Show(this.selectedBundle, PurchaseBundle);
                    break;
                case "backButton":
                    SoundManager.ExecuteSoundEvent("MenuClick");
                    ShopMenu.Show();
                    break;
                case "homeButton":
                    SoundManager.ExecuteSoundEvent("MenuClick");
                    MainMenu.Show();
                    break;
                default:
                    break;

            }
        }
    }

    public override void ButtonContextPressed(iButton button) {
        // Context presses act exactly like normal presses.
        ButtonPressed(button);
    }

}
