/*
 * Shows a modal purchase confirmation for one shop item and carries out the purchase when its
 * purchase button is pressed. A static Show overload checks the item, stores its id, quantity,
 * type and callbacks in static fields, and opens the prefab that ShowUIByType picks. Init then
 * reads those fields to fill the icon and labels and plays the slide-in. ButtonPressed sends the
 * press to a per-type Purchase_ method. That method either charges through Account and closes at
 * once, or starts an in-app billing order whose OnPurchaseCompleted or OnPurchaseFailed callback
 * closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class ShopItemConfirmation:iManager
{
	/// <summary>
	/// The type chooses four things: the check in Show, the prefab, the Init_ filler and the
	/// Purchase_ method. GoldPack1 and GoldPack2 share code and differ only in icon, name and the
	/// amount passed to Account.PurchaseGold.
	/// </summary>
	public enum ShopItemTypes
	{
		BattleFlag,
		BattleBoost,
		GoldPack1,
		GoldPack2,
		GemsPack,
		ShopProduct,
		TokenCharacter,
		TokenStandardCrate,
		TokenPremiumCrate
	}

	/// <summary>
	/// Faded to 0.75 alpha by OpenSequence and back to 0 by CloseSequence.
	/// </summary>
	public GameObject Background;
	/// <summary>
	/// Slid in from two screen heights above the origin and out to two screen heights below it.
	/// </summary>
	public GameObject Content;
	
	public UISprite Icon;
	public UILabel Info;
	public UILabel Name;
	public UILabel Description;
	public UILabel PurchaseCost;
	
	// Static properties

	private static int cachedItemId = -1;
	/// <summary>
	/// These are static because Show runs before any instance exists; Init and the Purchase_
	/// methods read them later. For gold packs the id is shown as the gem price. For GemsPack the
	/// quantity picks the pack size.
	/// </summary>
	private static int cachedItemQuantity = 0;
	private static ShopItemTypes cachedItemType;

	/// <summary>
	/// Either callback may be null, and each use checks first. Each successful Show overwrites
	/// both.
	/// </summary>
	private static Action purchaseCompletionCallback;
	private static Action purchaseFailedCallback;

	// Non static properties

	private bool HasSelected;
	
	/// <summary>
	/// Set by Init. While it is non-null, both Show overloads return without doing anything.
	/// </summary>
	public static ShopItemConfirmation ActiveInstance;


	/// <summary>
	/// Quantity is fixed at 1. An id missing from GameMetadata.ShopProducts is logged and nothing
	/// opens.
	/// </summary>
	public static void Show( int productId,  Action completionCallback = null,  Action failedCallback = null)
	{
		if( ActiveInstance != null)
		{
			return;
		}
			
		if( !GameMetadata.ShopProducts.ContainsKey( productId))
		{
			DisplayUtils.LogError( "ShopItemConfirmation.Show: Invalid Product Id [" + productId + "]");
			return;
		}
		
		cachedItemId = productId;
		cachedItemQuantity = 1;
		cachedItemType = ShopItemTypes.ShopProduct;
		
		purchaseCompletionCallback = completionCallback;
		purchaseFailedCallback = failedCallback;
		
		ShowUIByType( ShopItemTypes.ShopProduct);
	}

	/// <summary>
	/// Only BattleBoost, BattleFlag and TokenCharacter ids are checked against metadata here; other
	/// types pass as given. Init_ShopProduct and Purchase_ShopProduct do their own lookup check.
	/// </summary>
	public static void Show( ShopItemTypes itemType, int itemId, int quantity,  Action completionCallback = null,  Action failedCallback = null)
	{
		if( ActiveInstance != null)
		{
			return;
		}

		switch( itemType)
		{
		case ShopItemTypes.BattleBoost:
			if( !GameMetadata.BattleBoosts.ContainsKey( itemId))
			{
				DisplayUtils.LogError( "ShopItemConfirmation.Show: Invalid Item Id [" + itemId + "] for Item Type [" + itemType + "]");
				return;
			}
			break;
		case ShopItemTypes.BattleFlag:
			if( !GameMetadata.BattleFlags.ContainsKey( itemId))
			{
				DisplayUtils.LogError( "ShopItemConfirmation.Show: Invalid Item Id [" + itemId + "] for Item Type [" + itemType + "]");
				return;
			}
			break;
		case ShopItemTypes.TokenCharacter:
			if( !GameMetadata.Characters.ContainsKey( itemId))
			{
				DisplayUtils.LogError( "ShopItemConfirmation.Show: Invalid Item Id [" + itemId + "] for Item Type [" + itemType + "]");
				return;
			}
			break;
		}

		cachedItemId = itemId;
		// Clamps the quantity to at least 1, so a quantity of 0 or -3 becomes 1.
		cachedItemQuantity = Math.Max( 1, quantity);
		cachedItemType = itemType;

		purchaseCompletionCallback = completionCallback;
		purchaseFailedCallback = failedCallback;

		ShowUIByType( itemType);
	}

	/// <summary>
	/// Maps the type to one of five prefabs; BattleBoost and BattleFlag fall through to the generic
	/// item prefab. Every case passes the same -1.6f and false.
	/// </summary>
	static void ShowUIByType( ShopItemTypes type)
	{
		switch( type)
		{
		case ShopItemTypes.GemsPack:
		case ShopItemTypes.ShopProduct:
			DisplayUI("ShopItemConfirmation_Gems", -1.6f, false);
			break;
		case ShopItemTypes.GoldPack1:
		case ShopItemTypes.GoldPack2:
			DisplayUI("ShopItemConfirmation_Gold", -1.6f, false);
			break;
		case ShopItemTypes.TokenStandardCrate:
		case ShopItemTypes.TokenPremiumCrate:
			DisplayUI("ShopItemConfirmation_Crate", -1.6f, false);
			break;
		case ShopItemTypes.TokenCharacter:
			DisplayUI("ShopItemConfirmation_Character", -1.6f, false);
			break;
		default:
			DisplayUI("ShopItemConfirmation_Item", -1.6f, false);
			break;
		}
	}


	/// <summary>
	/// Registers this instance as ActiveInstance and fills the labels from the cached static
	/// fields, which only the Show overloads write. It then hides the dialog and starts the open
	/// animation.
	/// </summary>
	public override void Init()
	{
		base.Init();
		ActiveInstance = this;

		switch( cachedItemType)
		{
		case ShopItemTypes.BattleBoost:
			Init_BattleBoost();
			break;
		case ShopItemTypes.BattleFlag:
			Init_BattleFlag();
			break;
		case ShopItemTypes.GoldPack1:
		case ShopItemTypes.GoldPack2:
			Init_GoldPack();
			break;
		case ShopItemTypes.GemsPack:
			Init_GemsPack();
			break;
		case ShopItemTypes.ShopProduct:
			Init_ShopProduct();
			break;
		case ShopItemTypes.TokenCharacter:
			Init_EventCharacter();
			break;
		case ShopItemTypes.TokenStandardCrate:
			Init_EventStandardCrate();
			break;
		case ShopItemTypes.TokenPremiumCrate:
			Init_EventPremiumCrate();
			break;
		}

		// The background starts transparent and the content starts two screen heights up before
		// the tweens run, so nothing shows in place on the first frame.
		DisplayUtils.SetUIObjectOpacity( Background, 0);
		Content.transform.localPosition = Vector3.up * ( Screen.height * 2);

		StartCoroutine( OpenSequence());
	}
	
	
	/// <summary>
	/// Fades the background to 0.75 over 0.25 s. At 0.2 s it starts sliding the content to the
	/// origin over 0.3 s, so the slide ends at 0.5 s.
	/// </summary>
	IEnumerator OpenSequence()
	{				
		TweenAlpha.Begin( Background.gameObject, 0.25f, 0.75f);
		
		yield return new WaitForSeconds( 0.2f);
		
		TweenPosition tpc1 = TweenPosition.Begin( Content, 0.3f, Vector3.zero);
		// to and from are set after Begin so the slide always starts from the offscreen spot Init
		// placed the content at.
		tpc1.to = Vector3.zero;
		tpc1.from = Vector3.up * ( Screen.height * 2);
	}
	
	
	/// <summary>
	/// Reverse of OpenSequence. The content slides to two screen heights below over 0.3 s, and the
	/// background fades out from 0.2 s to 0.45 s. RemoveUI runs at 0.5 s, after both tweens have
	/// finished.
	/// </summary>
	IEnumerator CloseSequence()
	{
		TweenPosition tpc1 = TweenPosition.Begin( Content, 0.3f, Vector3.zero);
		tpc1.to = Vector3.up * ( Screen.height *  - 2);
		tpc1.from = Vector3.zero;
		
		yield return new WaitForSeconds( 0.2f);
		
		TweenAlpha.Begin( Background.gameObject, 0.25f, 0);

		yield return new WaitForSeconds( 0.3f);

		RemoveUI( _mID);
	}



	void Init_BattleBoost()
	{
		BattleBoost bb = GameMetadata.BattleBoosts[cachedItemId];
		
		DisplayUtils.SetAbilityIcon( bb.AbilityID, Icon);
		Description.text = bb.Description;
		Name.text = bb.Name + " ^" + cachedItemQuantity;

		// Five boosts cost the price of four. With PurchaseCost 10, quantity 5 gives 40 and
		// quantity 3 gives 30. Purchase_BattleBoost reports the same figure.
		int price = bb.PurchaseCost * ( cachedItemQuantity == 5 ? 4 : cachedItemQuantity);
		Info.text = "Purchase " + bb.Name + " ^" + cachedItemQuantity + " for " + DisplayUtils.GetCurrencyIcon( bb.PurchaseCurrencyType) + price + "?";
		PurchaseCost.text = DisplayUtils.GetCurrencyIcon( bb.PurchaseCurrencyType) + price;
	}

	void Init_BattleFlag()
	{
		BattleFlag bf = GameMetadata.BattleFlags[cachedItemId];

		DisplayUtils.SetBattleFlagIcon( cachedItemId, Icon);
		Description.text = bf.Description;
		Name.text = bf.Name;
		
		// A cost of 0 shows as FREE in both labels instead of a currency icon and amount.
		Info.text = "Purchase " + bf.Name + " for " + ( bf.PurchaseCost == 0 ? "FREE" : DisplayUtils.GetCurrencyIcon( bf.CurrencyTypeID) + bf.PurchaseCost) + "?";
		PurchaseCost.text = ( bf.PurchaseCost == 0 ? "FREE" : DisplayUtils.GetCurrencyIcon( bf.CurrencyTypeID) + bf.PurchaseCost);
	}

	void Init_GoldPack()
	{
		// cachedItemId is displayed as the gem price and cachedItemQuantity as the gold amount;
		// the two packs differ only in icon and name.
		if( cachedItemType == ShopItemTypes.GoldPack1)
		{
			DisplayUtils.SetIcon( "ShopAtlas", "goldbag", Icon);
			Name.text = "Sack of Gold";

            Description.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold) + " + " + cachedItemQuantity;
		}
		else
		{
			DisplayUtils.SetIcon( "ShopAtlas", "goldbox", Icon);
			Name.text = "Box of Gold";

            Description.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold) + " + " + cachedItemQuantity;
		}

		Icon.MakePixelPerfect();
		
		Info.text = "Purchase " + cachedItemQuantity + DisplayUtils.GetCurrencyIcon( CurrencyTypes.Gold) + " for " + DisplayUtils.GetCurrencyIcon( CurrencyTypes.Gems) + cachedItemId + "?";
		PurchaseCost.text = DisplayUtils.GetCurrencyIcon( CurrencyTypes.Gems) + cachedItemId;
	}

	void Init_GemsPack()
	{
		// Only quantities 500, 1200, 2500 and 15000 set the icon, name and price labels, and their
		// prices are fixed text. Any other quantity leaves those labels as the prefab had them,
		// though Description is still set below.
		switch( cachedItemQuantity)
		{
		case 500:
			DisplayUtils.SetIcon( "ShopAtlas", "gempile", Icon);
			Name.text = "Pile of Gems";
			Info.text = "Purchase " + cachedItemQuantity + DisplayUtils.GetCurrencyIcon( CurrencyTypes.Gems) + " for $4.99?";
			PurchaseCost.text = "$4.99";
			break;
		case 1200:
			DisplayUtils.SetIcon( "ShopAtlas", "gembag", Icon);
			Name.text = "Sack of Gems";
			Info.text = "Purchase " + cachedItemQuantity + DisplayUtils.GetCurrencyIcon( CurrencyTypes.Gems) + " for $9.99?";
			PurchaseCost.text = "$9.99";
			break;
		case 2500:
			DisplayUtils.SetIcon( "ShopAtlas", "gembox", Icon);
			Name.text = "Box of Gems";
			Info.text = "Purchase " + cachedItemQuantity + DisplayUtils.GetCurrencyIcon( CurrencyTypes.Gems) + " for $19.99?";
			PurchaseCost.text = "$19.99";
			break;
		case 15000:
			DisplayUtils.SetIcon( "ShopAtlas", "gemchest", Icon);
			Name.text = "Chest of Gems";
			Info.text = "Purchase " + cachedItemQuantity + DisplayUtils.GetCurrencyIcon( CurrencyTypes.Gems) + " for $99.99?";
			PurchaseCost.text = "$99.99";
			break;
		}

		Icon.MakePixelPerfect();

        Description.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + " + " + cachedItemQuantity;
		Description.cachedTransform.localScale = new Vector3( 55, 55, 1);
	}

	/// <summary>
	/// Shows the special price and a Limited Time line when the product is on special.
	/// product.Value picks the gem icon from the same four sizes as Init_GemsPack, and other values
	/// keep the prefab icon.
	/// </summary>
	void Init_ShopProduct()
	{
		// Checked again because the type-based Show overload does not check ShopProduct ids.
		if( !GameMetadata.ShopProducts.ContainsKey( cachedItemId))
		{
			DisplayUtils.LogError( "ShopItemConfirmation.Init_ShopProduct: Invalid Product Id [" + cachedItemId + "]");
			return;
		}
		
		ShopProduct product = GameMetadata.ShopProducts[cachedItemId];

		Name.text = product.Title;
		Info.text = "Purchase for $" + ( product.IsOnSpecial ? product.SpecialPrice : product.Price) + "?";
		PurchaseCost.text = "$" + ( product.IsOnSpecial ? product.SpecialPrice : product.Price);

		Description.text = ( product.IsOnSpecial ? "Limited Time!\n" : string.Empty) + product.Description;
		Description.cachedTransform.localScale = new Vector3( 55, 55, 1);
		
		switch( product.Value)
		{
		case 500:
			DisplayUtils.SetIcon( "ShopAtlas", "gempile", Icon);
			break;
		case 1200:
			DisplayUtils.SetIcon( "ShopAtlas", "gembag", Icon);
			break;
		case 2500:
			DisplayUtils.SetIcon( "ShopAtlas", "gembox", Icon);
			break;
		case 15000:
			DisplayUtils.SetIcon( "ShopAtlas", "gemchest", Icon);
			break;
		}

		Icon.MakePixelPerfect();
	}

	void Init_EventCharacter()
	{
		Character c = GameMetadata.Characters[cachedItemId];
		// Evolution 1 supplies the displayed name, and the banner also uses evolution 1.
		Evolution e = c.GetEvolution( 1);
		
		DisplayUtils.SetCharacterBanner( c.CharacterID, 1, Icon);
		Icon.MakePixelPerfect();
		// Doubled after MakePixelPerfect sizes the sprite, so the doubling is not undone.
		Icon.cachedTransform.localScale *= 2;

		Name.text = e.Name;
		
		Info.text = "Purchase " + e.Name + " for " + DisplayUtils.GetCurrencyIcon( c.PurchaseCurrencyType) + c.PurchaseCost + "?";
		PurchaseCost.text = DisplayUtils.GetCurrencyIcon( c.PurchaseCurrencyType) + c.PurchaseCost;
	}

	void Init_EventStandardCrate()
	{
		// The crate prices in these labels are fixed text. The charge itself is made by
		// Account.PurchaseTokenStandardCrate.
		DisplayUtils.SetIcon( "ShopAtlas", "craftingcrate", Icon);
		Description.text = "³⁴⁵⁶";
		Name.text = "Standard Crate";
		
		Info.text = "Purchase a Standard Crate for " + DisplayUtils.GetCurrencyIcon( CurrencyTypes.DarkEssence) + "25?";
		PurchaseCost.text = DisplayUtils.GetCurrencyIcon( CurrencyTypes.DarkEssence) + "25";
	}

	void Init_EventPremiumCrate()
	{
		DisplayUtils.SetIcon( "ShopAtlas", "premiumcrate", Icon);
		Description.text = "⁵⁶⁷⁸";
		Name.text = "Premium Crate";
		
		Info.text = "Purchase a Premium Crate for " + DisplayUtils.GetCurrencyIcon( CurrencyTypes.DarkEssence) + "250?";
		PurchaseCost.text = DisplayUtils.GetCurrencyIcon( CurrencyTypes.DarkEssence) + "250";
	}

	/// <summary>
	/// The Account purchase returns a bool. On success the sound, completion callback and close
	/// run, and HasSelected stays true so the closing dialog ignores more presses. On failure only
	/// the failure callback runs and HasSelected is cleared so the player can retry. The other
	/// Account-based Purchase_ methods follow the same pattern.
	/// </summary>
	void Purchase_BattleBoost()
	{
		if( Account.PurchaseBattleBoost( cachedItemId, cachedItemQuantity))
		{
			SoundManager.ExecuteSoundEvent( "OnPurchase");

			// Reports the total from the Init_BattleBoost price formula (cost 10 at quantity 5
			// gives 40), while the count argument stays 1.
			ApmetrixCustom.virtualItem( "BattleBoost_Purchased", 1, GameMetadata.BattleBoosts[cachedItemId].Name, "Shop", GameMetadata.BattleBoosts[cachedItemId].PurchaseCost * ( cachedItemQuantity == 5 ? 4 : cachedItemQuantity), 0, 0);

			if( purchaseCompletionCallback != null)
			{
				purchaseCompletionCallback();
			}
			
			StartCoroutine( CloseSequence());
		}
		else
		{
			if( purchaseFailedCallback != null)
			{
				purchaseFailedCallback();
			}
			
			HasSelected = false;
		}
	}

	void Purchase_BattleFlag()
	{
		if( Account.PurchaseBattleFlag( cachedItemId))
		{
			SoundManager.ExecuteSoundEvent( "OnPurchase");

			if( purchaseCompletionCallback != null)
			{
				purchaseCompletionCallback();
			}
			
			StartCoroutine( CloseSequence());
		}
		else
		{
			if( purchaseFailedCallback != null)
			{
				purchaseFailedCallback();
			}
			
			HasSelected = false;
		}
	}

	void Purchase_GoldPack()
	{
		// GoldPack1 passes 0.25f and GoldPack2 passes 1. The displayed gem price and gold amount
		// are not passed.
		if( Account.PurchaseGold( cachedItemType == ShopItemTypes.GoldPack1 ? 0.25f : 1))
		{
			SoundManager.ExecuteSoundEvent( "OnPurchase");

			if( purchaseCompletionCallback != null)
			{
				purchaseCompletionCallback();
			}
			
			StartCoroutine( CloseSequence());
		}
		else
		{
			if( purchaseFailedCallback != null)
			{
				purchaseFailedCallback();
			}
			
			HasSelected = false;
		}
	}

	void Purchase_GemsPack()
	{
		DisplayUtils.Log( "ShopItemConfirmation.Purchase_GemsPack [" + cachedItemQuantity + "].");

		ShopProduct p = null;

		// The loop has no break, so if several products share the Value, the last one enumerated
		// wins.
		foreach( ShopProduct sp in GameMetadata.ShopProducts.Values)
		{
			if( sp.Value == cachedItemQuantity)
			{
				p = sp;
			}
		}

		// With no match the failure callback runs, but the dialog stays open and can be tried
		// again.
		if( p == null)
		{
			DisplayUtils.LogError( "ShopItemConfirmation.Purchase_GemsPack: No product exists with Value[" + cachedItemQuantity + "].");

			HasSelected = false;
			
			if( purchaseFailedCallback != null)
			{
				purchaseFailedCallback();
			}

			return;
		}

		// The result arrives later through OnPurchaseCompleted or OnPurchaseFailed. Until then
		// HasSelected stays true and presses are ignored.
		InAppBilling.PurchaseProduct( p.ProductID, OnPurchaseCompleted, OnPurchaseFailed);
	}

	void Purchase_ShopProduct()
	{
		// A bad id ends here with the failure callback instead of throwing in the dictionary
		// lookup below.
		if( !GameMetadata.ShopProducts.ContainsKey( cachedItemId))
		{
			DisplayUtils.LogError( "ShopItemConfirmation.Purchase_ShopProduct: Invalid Product Id [" + cachedItemId + "]");

			HasSelected = false;
			
			if( purchaseFailedCallback != null)
			{
				purchaseFailedCallback();
			}

			return;
		}
		
		ShopProduct product = GameMetadata.ShopProducts[cachedItemId];

		InAppBilling.PurchaseProduct( product.ProductID, OnPurchaseCompleted, OnPurchaseFailed);
	}

	void Purchase_EventCharacter()
	{
		if( Account.PurchaseCharacter( cachedItemId))
		{
			SoundManager.ExecuteSoundEvent( "OnPurchase");

			// Reports the localized evolution-1 name and the character's PurchaseCost under the
			// Event Shop label.
			ApmetrixCustom.virtualItem( "Purchased", 1, Localization.GetString(GameMetadata.Characters[cachedItemId].GetName(1)), "Event Shop", GameMetadata.Characters[cachedItemId].PurchaseCost, 0, 0);

			if( purchaseCompletionCallback != null)
			{
				purchaseCompletionCallback();
			}
			
			StartCoroutine( CloseSequence());
		}
		else
		{
			if( purchaseFailedCallback != null)
			{
				purchaseFailedCallback();
			}
			
			HasSelected = false;
		}
	}

	void Purchase_EventStandardCrate()
	{
		if( Account.PurchaseTokenStandardCrate())
		{
			SoundManager.ExecuteSoundEvent( "OnPurchase");

			if( purchaseCompletionCallback != null)
			{
				purchaseCompletionCallback();
			}
			
			StartCoroutine( CloseSequence());
		}
		else
		{
			if( purchaseFailedCallback != null)
			{
				purchaseFailedCallback();
			}
			
			HasSelected = false;
		}
	}

	void Purchase_EventPremiumCrate()
	{
		if( Account.PurchaseTokenPremiumCrate())
		{
			SoundManager.ExecuteSoundEvent( "OnPurchase");

			if( purchaseCompletionCallback != null)
			{
				purchaseCompletionCallback();
			}
			
			StartCoroutine( CloseSequence());
		}
		else
		{
			if( purchaseFailedCallback != null)
			{
				purchaseFailedCallback();
			}
			
			HasSelected = false;
		}
	}

	/// <summary>
	/// Only a Validated order counts as success; any other status runs the failure callback. Either
	/// way HasSelected is cleared and the dialog closes.
	/// </summary>
	void OnPurchaseCompleted( OrderStatus order)
	{
		HasSelected = false;

		if( order.StatusCode == OrderStatusCodes.Validated)
		{
			SoundManager.ExecuteSoundEvent( "OnPurchase");

			if( purchaseCompletionCallback != null)
			{
				purchaseCompletionCallback();
			}
		}
		else
		{
			if( purchaseFailedCallback != null)
			{
				purchaseFailedCallback();
			}
		}

		StartCoroutine( CloseSequence());
	}

	/// <summary>
	/// Unlike a failed Account purchase, a billing failure closes the dialog instead of leaving it
	/// open for a retry.
	/// </summary>
	void OnPurchaseFailed( int productId)
	{
		HasSelected = false;
		
		if( purchaseFailedCallback != null)
		{
			purchaseFailedCallback();
		}

		StartCoroutine( CloseSequence());
	}


    /// <summary>
    /// Any button type other than purchase closes the dialog with a click sound and runs neither
    /// callback.
    /// </summary>
    public override void ButtonPressed(iButton button)
	{
		switch( button._TYPE)
		{
		case "purchase":
			
			// HasSelected is set before the dispatch, so a second press does nothing while a
			// purchase is pending or the dialog is closing.
			if( HasSelected)
			{
				return;
			}
			
			HasSelected = true;

			switch( cachedItemType)
			{
			case ShopItemTypes.BattleBoost:
				Purchase_BattleBoost();
				break;
			case ShopItemTypes.BattleFlag:
				Purchase_BattleFlag();
				break;
			case ShopItemTypes.GoldPack1:
			case ShopItemTypes.GoldPack2:
				Purchase_GoldPack();
				break;
			case ShopItemTypes.GemsPack:
				Purchase_GemsPack();
				break;
			case ShopItemTypes.ShopProduct:
				Purchase_ShopProduct();
				break;
			case ShopItemTypes.TokenCharacter:
				Purchase_EventCharacter();
				break;
			case ShopItemTypes.TokenStandardCrate:
				Purchase_EventStandardCrate();
				break;
			case ShopItemTypes.TokenPremiumCrate:
				Purchase_EventPremiumCrate();
				break;
			}
			
			break;
		default:
			
			SoundManager.ExecuteSoundEvent( "ModalMenuClick");
			
			StartCoroutine( CloseSequence());
			
			break;
		}
	}

	/// <summary>
	/// Context presses behave exactly like normal presses.
	/// </summary>
	public override void ButtonContextPressed(iButton button)
	{
		ButtonPressed(button);
	}
}
