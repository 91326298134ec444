/*
 * Shows the shop's products as a grid, followed by up to two gold packs. Show can set a static
 * flag before the menu is displayed; Init then calls RebuildShop, which starts a coroutine that
 * rebuilds the item nodes, fills and places the gold packs, waits one frame and then, if the flag
 * is set, scrolls the panel toward the first pack. The pack amounts come from the account's gold
 * storage and are computed again when a pack is pressed. The confirmation dialog receives
 * RebuildShop as its callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Network.Models;
using TorlaNex.Social.Models;
using TorlaNex.Authentication.Client.Models;

public class ShopMenu_Treasure : iManager {
	public static ShopMenu_Treasure ActiveInstance;
	public static string MenuToReturnTo = "ShopMenu";

    public GameObject ItemTemplate;
    public Transform GridPanel;
    public nui_AutoSizedGridOrdered Grid;
    public GameObject GoldPack1;
    public GameObject GoldPack2;
    public UILabel GoldPack1_Cost;
    public UILabel GoldPack1_Amount;
    public UILabel GoldPack2_Cost;
    public UILabel GoldPack2_Amount;

    /// <summary>
    /// Static so it can be set in Show before Init runs on the new instance; it is cleared once the
    /// panel has scrolled.
    /// </summary>
    private static bool FocusGold;
    /// <summary>
    /// Stops a second rebuild coroutine from starting while one is still running.
    /// </summary>
    private bool shopBuilding;

    public static void Show() {
    	if (ActiveInstance == null) iManager.DisplayUI("ShopMenu_Treasure");
    }

    public static void Show(bool focusGold) {
    	if (ActiveInstance == null) {
    		FocusGold = focusGold;
    		iManager.DisplayUI("ShopMenu_Treasure");
    	}
    }

	public override void Init() {
		base.Init();
		iQuickTab.Create();
		ActiveInstance = this;
		ItemTemplate.SetActive(false);
		RebuildShop();
	}

	public override void OnClose() {
		base.OnClose();
	}

	public void RebuildShop() {
		if (shopBuilding) return;
		StartCoroutine(RebuildShop_Routine());
	}

	public IEnumerator RebuildShop_Routine() {
		shopBuilding = true;
		// Destroys the old nodes except the gold pack objects, which Grid.objects also holds
		// since it lists every node added at the end of the previous build.
		foreach (Transform t in Grid.objects) {
			// The gold packs are scene objects reused on every build, so they are kept and only
			// the cloned product nodes are destroyed.
			if (t != null && t != GoldPack1.transform && t != GoldPack2.transform) GameObject.Destroy(t.gameObject);
		}

		List<Transform> _Nodes = new List<Transform>();
		List<ShopProduct> products = GameMetadata.ShopProducts.Values
			.OrderBy(o => o.Price)
			.ToList();
		foreach(ShopProduct p in products) {
			if (p == null) continue;
			if (!p.DisplayInShop) continue;

			GameObject node = Instantiate(ItemTemplate) as GameObject;
			node.SetActive(true);
			node.transform.parent = ItemTemplate.transform.parent;
			node.transform.localPosition = ItemTemplate.transform.localPosition;
			node.transform.localScale = ItemTemplate.transform.localScale;
			_Nodes.Add(node.transform);

			iShopItem i = node.GetComponent<iShopItem>();
			if (i != null) {
				i.Set(p.ProductID);
				i._Owner = this;
				i._ID = p.ProductID;
				i._TYPE = "shopItem";
			}
		}

		// The packs hold a quarter and the whole of the gold storage amount, with the price
		// converted to gems.
		int gp1 = Account.account.GetGoldStorageAmount(0.25f);
		int gp2 = Account.account.GetGoldStorageAmount(1f);

		// The small pack shows only when it is positive and strictly smaller than the large one,
		// so two equal offers are not shown. A hidden pack is not made active again anywhere in
		// this class.
		if (gp1 > 0 && gp1 < gp2) {
			GoldPack1_Amount.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold)+" +"+gp1.ToString();
			GoldPack1_Cost.text = DataUtils.ConvertGoldToGems(gp1).ToString()+" "+DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems);
		} else GoldPack1.SetActive(false);

		if (gp2 > 0) {
			GoldPack2_Amount.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold)+" +"+gp2.ToString();
			GoldPack2_Cost.text = DataUtils.ConvertGoldToGems(gp2).ToString()+" "+DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems);
		} else GoldPack2.SetActive(false);

		// Only visible packs join the grid, and always after the products.
		if (GoldPack1.activeInHierarchy) _Nodes.Add(GoldPack1.transform);
		if (GoldPack2.activeInHierarchy) _Nodes.Add(GoldPack2.transform);

		Grid.objects = _Nodes.ToArray();
		Grid.repositionNow = true;
		
		// Waiting a frame lets the grid reposition before the first pack's position is read.
		yield return null;

		if (GridPanel != null && FocusGold) {
			// Moves the panel left by the first pack's x position to bring the pack into view.
			GridPanel.localPosition = new Vector3(-GoldPack1.transform.localPosition.x, 0f, 0f);
			FocusGold = false;
		}

		shopBuilding = false;
	}

	public override void ButtonPressed(iButton button)
	{
		SoundManager.ExecuteSoundEvent("MenuClick");

		switch (button._TYPE) {
			case "shopItem":
				ShopItemConfirmation.Show(button._ID, null, null);
				break;
			case "sackOfGold":
				// The amount is read again at press time so the confirmation uses the current
				// storage value.
				int gp1 = Account.account.GetGoldStorageAmount(0.25f);
				ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.GoldPack1,
					DataUtils.ConvertGoldToGems(gp1),
					gp1,
					RebuildShop,
					null);
				break;
			case "boxOfGold":
				int gp2 = Account.account.GetGoldStorageAmount(1f);
				ShopItemConfirmation.Show(ShopItemConfirmation.ShopItemTypes.GoldPack2,
					DataUtils.ConvertGoldToGems(gp2),
					gp2,
					RebuildShop,
					null);
				break;
			case "backButton": ShopMenu.Show(); break;
			case "homeButton": MainMenu.Show(); break;
		}
	}
	public override void ButtonContextPressed(iButton button) {
		ButtonPressed(button);
	}
};
