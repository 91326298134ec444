/*
 * Asks whether to recycle an owned item into item dust. It offers a single recycle and, when
 * several copies are owned, a recycle-all. Show stores the item and a completion callback in
 * static fields for Init. Init picks the single or multi layout from the owned count, fills in
 * dust values and slides the panel in. A successful sell runs the callback and then closes; a
 * failed sell leaves the panel open.
 */
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalRecycleItem : iManager {
	#region Public Members
	
	// prefab links
	public GameObject Background;
	public GameObject Content;

	public GameObject Single;
	public GameObject Multi;
	
	public UILabel ItemName;
	public UILabel ItemValue1;
	public UILabel ItemValue2;
	public UILabel ItemValueAll;
	
	public UISprite ItemIcon;
	
	#endregion
	
	#region Private Members
	
	// data
	private static System.Action cachedCompletionCallback;
	/// <summary>
	/// Static, like the callback, so Show can hand both to Init before the prefab is created.
	/// </summary>
	private static Item CurrentItem;
	
	#endregion
	
	public ModalRecycleItem() : base() { }
	
	#region Public Functions
	
	public static void Show(Item item, System.Action completionHandler) {
		CurrentItem = item;
		cachedCompletionCallback = completionHandler;
		
		iManager.DisplayUI("ModalRecycleItem", -4.6f, false);
	}
	
	
	#endregion
	
	
	#region Protected Functions
	
	public override void Init () {
		base.Init ();
		
		if(CurrentItem == null){
			DisplayUtils.LogError("ModalUpgradeItem.Init: Item is null."); 
		}
		
		if(!GameMetadata.Items.ContainsKey(CurrentItem.ID)) {
			DisplayUtils.LogError("ModalUpgradeItem.Init: Invalid Item");
		}
		
		if(!Account.Items.ContainsKey(CurrentItem.ID)) {
			DisplayUtils.LogError("ModalUpgradeItem.Init: Account does not contain Item");
		}
		
		// background and modal init states
		DisplayUtils.SetUIObjectOpacity(Background, 0);
		this.Content.transform.localPosition =  Vector3.up * (Screen.height*2);
		
		ItemData account_data = Account.Items[CurrentItem.ID];
		
		// The owned count drives the layout: 1 shows Single, more than 1 shows Multi, and 0 hides
		// both.
		this.Single.SetActive(account_data.NumberOwned == 1);
		this.Multi.SetActive(account_data.NumberOwned > 1);
		
		this.ItemName.text = CurrentItem.Name + "?";
		this.ItemValue1.text = DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.ItemDust)+"+"+CurrentItem.DustValue;
		this.ItemValue2.text = DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.ItemDust)+"+"+CurrentItem.DustValue;
		// This is the recycle-all total; e.g. a DustValue of 20 with 3 owned shows +60.
		this.ItemValueAll.text = DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.ItemDust)+"+"+(CurrentItem.DustValue * account_data.NumberOwned);
		
		DisplayUtils.SetItemIcon(CurrentItem.ID, this.ItemIcon);

		StartCoroutine(OpenSequence());
	}
	
	private IEnumerator OpenSequence() {
		TweenAlpha.Begin(Background, 0.25f, 0.50f);
		
		yield return new WaitForSeconds(0.2f);
		
		TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc1.to = Vector3.zero;
		tpc1.from = Vector3.up * (Screen.height*2);
	}
	
	private IEnumerator CloseSequence() {
		TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc1.to = Vector3.up * (Screen.height * -2);
		tpc1.from = Vector3.zero;
		
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(Background, 0.25f, 0);
		
		yield return new WaitForSeconds(0.3f);
		iManager.RemoveUI(this._mID);
	}
	
	
	#endregion
	
	#region Event Handlers
	
	public override void ButtonPressed(iButton button) {
		SoundManager.ExecuteSoundEvent("ModalMenuClick");
		
		switch(button._TYPE) {				
		case "recycle":
			// The callback and close run only when SellItem reports success.
			if(Account.SellItem(CurrentItem.ID)) {
				if(cachedCompletionCallback != null)
					cachedCompletionCallback();
				StartCoroutine(CloseSequence());
			}
			break;
		case "recycleAll":
			// The same rule applies for selling every owned copy through SellItemAll.
			if(Account.SellItemAll(CurrentItem.ID)) {
				if(cachedCompletionCallback != null)
					cachedCompletionCallback();
				StartCoroutine(CloseSequence());
				}
			break;
		case "modal":
		case "close":
			// Closing without selling skips the completion callback.
			StartCoroutine(CloseSequence());
			break;
		}
	}
	
	public override void ButtonContextPressed (iButton button) {
		ButtonPressed(button);
	}
	
	#endregion
}
