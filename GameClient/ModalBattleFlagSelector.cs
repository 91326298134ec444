/*
 * Shows a modal listing the account's owned battle flags as grid buttons cloned from a hidden
 * template, and lets the player pick one and then equip it. Show opens the window only while no
 * instance is registered in ActiveWindow. Init registers the instance, builds the grid and starts
 * the slide-in, which sets isReady so input is accepted. RebuildSelections preselects a flag
 * through BattleFlagSelected. That method keeps SelectedBattleFlag between presses: a first press
 * highlights and describes a flag, and a second press on the same node activates it and runs the
 * close sequence, which removes the UI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalBattleFlagSelector : iManager {
	
	// Object References
	public GameObject Background;
	public GameObject Content1;
	public GameObject Content2;
	public UILabel SelectedFlagName;
	public UILabel SelectedFlagDescription;
	public nui_AutoSizedGridOrdered Grid;
	public GameObject Template;
	public GameObject ShopButton;
	
	// Flags
	iButton SelectedBattleFlag;
	/// <summary>
	/// Set as soon as the slide-in tweens start, 0.2 s after opening, and cleared when closing
	/// begins; ButtonPressed ignores every press while it is false.
	/// </summary>
	bool isReady;
	
	// Show Function
	public static ModalBattleFlagSelector ActiveWindow = null;
	public static void Show() {
		if(ActiveWindow==null) {
			iManager.DisplayUI("ModalBattleFlagSelector",-1.6f,false);
		}
	}

	// Initialization
	public override void Init()
	{
		base.Init();
		ActiveWindow = this;
		
		// Hide Template
		Template.SetActive(false);
		
		// Build Display
		RebuildSelections();
		
		// Set Up for Entrance Animation
		DisplayUtils.SetUIObjectOpacity(Background,0.0f);
		// Both panels start two screen heights above centre so OpenSequence can slide them down to
		// zero; on a 1080-pixel-tall screen they start at y = 2160.
		Content1.transform.localPosition = Vector3.up*Screen.height*2;
		Content2.transform.localPosition = Vector3.up*Screen.height*2;
		StartCoroutine(OpenSequence());
	}
	IEnumerator OpenSequence() {
		TweenAlpha.Begin(Background.gameObject,0.25f,0.75f);
		yield return new WaitForSeconds(0.2f);
		TweenPosition tpc1 = TweenPosition.Begin(Content1,0.3f,Vector3.zero);
		tpc1.to = Vector3.zero;
		tpc1.from = Vector3.up*Screen.height*2;
		TweenPosition tpc2 = TweenPosition.Begin(Content2,0.3f,Vector3.zero);
		tpc2.to = Vector3.zero;
		tpc2.from = Vector3.up*Screen.height*2;
		isReady = true;
	}
	/// <summary>
	/// Reverse of OpenSequence: the panels slide two screen heights below centre, the backdrop
	/// fades 0.2 s later, and the UI is removed 0.3 s after that, 0.5 s in all.
	/// </summary>
	IEnumerator CloseSequence() {
		isReady = false;
		TweenPosition tpc1 = TweenPosition.Begin(Content1,0.3f,Vector3.zero);
		tpc1.to = Vector3.up*Screen.height*-2;
		tpc1.from = Vector3.zero;
		TweenPosition tpc2 = TweenPosition.Begin(Content2,0.3f,Vector3.zero);
		tpc2.to = Vector3.up*Screen.height*-2;
		tpc2.from = Vector3.zero;
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(Background.gameObject,0.25f,0.0f);
		yield return new WaitForSeconds(0.3f);
		iManager.RemoveUI(_mID);
	}
	
	public override void OnClose () {
		base.OnClose ();
	}
	
	public void RebuildSelections() {
		// Clear Existing Options
		foreach(Transform t in this.Grid.objects) {
			if (t!=null) {
				GameObject.Destroy(t.gameObject);
			}
		}
		
		iButton defaultButton = null;
		List<Transform> items = new List<Transform>();
		
		// Rebuild Options
		foreach (int flagID in Account.BattleFlags) {
			// Owned IDs with no metadata entry, or with a null entry, get no button.
			if(!GameMetadata.BattleFlags.ContainsKey(flagID)) continue;
			BattleFlag data = GameMetadata.BattleFlags[flagID];
			if (data==null) continue;
			
			// Instantiate Option
			GameObject newOption = Instantiate(Template) as GameObject;
			newOption.SetActive(true);
			
			// Set Options
			Transform tr = newOption.transform;
			// Each clone takes the template's parent, position and scale; the grid lays them out
			// after the loop.
			tr.parent = Template.transform.parent;
			tr.localPosition = Template.transform.localPosition;
			tr.localScale = Template.transform.localScale;
			items.Add(tr);
			
			// Button
			iButton button = newOption.GetComponent<iButton>();
			if(button!=null) {
				button._Owner = this;
				button._ID = data.BattleFlagID;
				button._TYPE = "flag";
				// The active flag is drawn at 1.1 scale and the rest at 1.0, matching the
				// highlight BattleFlagSelected applies.
				if(Account.ActiveBattleFlag == data) {
					button.CachedTransform.localScale = new Vector3(1.1f,1.1f,1.1f);
				} else {
					button.CachedTransform.localScale = new Vector3(1.0f,1.0f,1.0f);
				}
				
				// defaultButton takes the first button built and is replaced only by the active
				// flag's button, so the active flag wins wherever it appears and the first flag is
				// the fallback.
				if(Account.ActiveBattleFlag == data || defaultButton==null) {
					defaultButton = button;
				}
			}
			
			// Display
			UISprite sprite = newOption.GetComponentInChildren<UISprite>();
			if(sprite!=null) {
				
				// Icon
				DisplayUtils.SetBattleFlagIcon(data.BattleFlagID,sprite);
				
				if(Account.ActiveBattleFlag == data) {
					sprite.alpha = 1.0f;
				} else {
					// Unselected flags are dimmed to half alpha; BattleFlagSelected restores this
					// value when the selection moves.
					sprite.alpha = 0.5f;
				}
			}
		} // End foreach

		// Add shop button
		if(ShopButton!=null) {
			// While the battle flag shop is already open the shop button is hidden; otherwise it
			// goes last in the grid.
			if (ShopMenu_BattleFlags.ActiveInstance!=null) {
				ShopButton.SetActive(false);
			} else {
				items.Add(ShopButton.transform);
			}
		}
		
		Grid.objects = items.ToArray();
		// Grid order follows Account.BattleFlags, with the shop button at the end.
		Grid.repositionNow = true;

		// Select Currently Active Flag On Load
		if(defaultButton!=null) {
			// When defaultButton is not already the selected node, this call takes the highlight
			// branch, so opening the window fills in the name and description without equipping
			// anything.
			BattleFlagSelected(defaultButton);
		}
	}

	/// <summary>
	/// Two-press rule: a node other than the current selection moves the highlight and shows its
	/// text; pressing the selected node again activates its flag, if it is not already active, and
	/// closes the window. Unowned or unknown IDs do nothing.
	/// </summary>
	void BattleFlagSelected(iButton node) {
		if(!Account.HasBattleFlag(node._ID)) return;
		BattleFlag flag = Account.GetBattleFlag(node._ID);
		
		if (flag==null) return;
		
		if(SelectedBattleFlag==node) {
			// Equip Item
			SoundManager.ExecuteSoundEvent("EquipFlag");
			
			if(Account.ActiveBattleFlag!=flag) {
				Account.ActivateBattleFlag(node._ID);
			}
			StartCoroutine(CloseSequence());
		} else {
			SoundManager.ExecuteSoundEvent("ModalMenuClick");
			// Reset Currently Selected Icon
			if(SelectedBattleFlag!=null) {
				SelectedBattleFlag.CachedTransform.localScale = new Vector3(1.0f,1.0f,1.0f);
				// The previous selection goes back to 1.0 scale and 0.5 alpha, the same look
				// RebuildSelections gives inactive flags.
				SelectedBattleFlag.gameObject.GetComponentInChildren<UISprite>().alpha = 0.5f;
			}
			
			// Select Active Icon
			SelectedBattleFlag = node;
			SelectedFlagName.text = flag.Name;
			SelectedFlagDescription.text = flag.Description;
			
			SelectedBattleFlag.CachedTransform.localScale = new Vector3(1.1f,1.1f,1.1f);
			SelectedBattleFlag.gameObject.GetComponentInChildren<UISprite>().alpha = 1.0f;
			
			// Punches the new selection by a quarter of its size in x and y over one second.
			iTween.PunchScale(SelectedBattleFlag.gameObject,new Vector3(1.0f,1.0f,0.0f)*0.25f,1.0f);
		}
	}
	
	// Handle Input
	public override void ButtonPressed (iButton button) {
		if(!isReady) return;
		switch(button._TYPE) {
		case "closeButton":
			SoundManager.ExecuteSoundEvent("ModalMenuClick");
			StartCoroutine(CloseSequence());
			break;
		case "flag":
			BattleFlagSelected(button);
			break;
		case "equip":
			// Replays the current selection, which takes the second-press branch and equips that
			// flag.
			if(SelectedBattleFlag!=null) BattleFlagSelected(SelectedBattleFlag);
			break;
		case "gotoShop":
			ShopMenu_BattleFlags.Show();
			break;
		case "modal":
			StartCoroutine(CloseSequence());
			break;
		}
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed(button);
	}
	
} //end script
