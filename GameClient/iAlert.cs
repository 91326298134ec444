/*
 * Shows a modal alert with a title, a body and a row of labelled buttons, each optionally tied to
 * an Action. The static ShowAlert overloads turn their arguments into a label-to-handler
 * dictionary. They store it, with the title and body, in static fields and ask DisplayUI to build
 * the "iAlert" view. Init on the new instance reads those statics, clones the template button once
 * per label, widens buttons too narrow for their text and centres the row. A press runs the
 * matching handler, then CloseSequence slides the content away, fades the background and removes
 * the view.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class iAlert : iManager {
	
	public GameObject Background;
	public GameObject Content;
	public GameObject _ButtonTemplate;
	public UILabel _Title;
	public UILabel _Body;
	public GameObject _CloseButton;
	public static iAlert ActiveAlert;
	
	/// <summary>
	/// Handoff fields: ShowAlert writes them and Init of the newly built instance reads them, so
	/// they must be set before DisplayUI is called.
	/// </summary>
	public static bool _aDisableClose = false;
	public static string _aTitle = string.Empty;
	public static string _aBody = string.Empty;
	public static Dictionary<string, Action> _aButtons = new Dictionary<string, Action>();
	
	/// <summary>
	/// Title of the alert on screen, or empty when none; ShowAlert compares against it to drop
	/// duplicates, and it is cleared when the alert closes.
	/// </summary>
	private static string ActiveTitle = string.Empty;
	private Dictionary<string, Action> _Buttons = new Dictionary<string, Action>();
	private List<iButton> _ButtonRefs = new List<iButton>();
	private bool _Closing = false;

#region Show Methods
	
	public static void ShowAlert(string title, string message, string button) {
		ShowAlert(title, message, new string[]{button}.ToList(), false);
	}
	
	public static void ShowAlert(string title, string message, string button, bool disableCloseButton) {
		ShowAlert(title, message, new string[]{button}.ToList(), disableCloseButton);
	}
	
	public static void ShowAlert(string title, string message, string button, Action onPressHandler) {
		Dictionary<string, Action> dict = new Dictionary<string, Action>();
		dict.Add(button, onPressHandler);
		ShowAlert(title, message, dict, false);
	}
	
	public static void ShowAlert(string title, string message, string button, Action onPressHandler, bool disableCloseButton) {
		Dictionary<string, Action> dict = new Dictionary<string, Action>();
		dict.Add(button, onPressHandler);
		ShowAlert(title, message, dict, disableCloseButton);
	}
	
	public static void ShowAlert(string title, string message, List<string> buttons) {
		Dictionary<string, Action> dict = new Dictionary<string, Action>();
		// Labels become dictionary keys, so a list with a repeated label makes Add throw; buttons
		// from these overloads have no handler and only close the alert.
		foreach(string button in buttons) {
			dict.Add(button, null);
		}
		ShowAlert(title, message, dict, false);
	}
	
	public static void ShowAlert(string title, string message, List<string> buttons, bool disableCloseButton) {
		Dictionary<string, Action> dict = new Dictionary<string, Action>();
		foreach(string button in buttons) {
			dict.Add(button, null);
		}
		ShowAlert(title, message, dict, disableCloseButton);
	}
	
	public static void ShowAlert(string title, string message, Dictionary<string, Action> buttonsAndHandlers) {
		ShowAlert(title, message, buttonsAndHandlers, false);
	}
	
	public static void ShowAlert(string title, string message, Dictionary<string, Action> buttonsAndHandlers, bool disableCloseButton) {
		// Dont open an alert with the same title
		if (title == ActiveTitle) {
			// Only the title is compared, so a second call with the same title while that alert is
			// open is ignored even if its body or buttons differ.
			return;
		}
		// Set data
		ActiveTitle = title;
		
		// Set Data
		_aButtons.Clear();
		_aDisableClose = disableCloseButton;
		_aTitle = title;
		_aBody = message;
		// The caller's dictionary is copied, so later changes the caller makes to it do not reach
		// the alert.
		_aButtons = new Dictionary<string, Action>(buttonsAndHandlers);
		DisplayUI("iAlert", -9f, false);
	}
#endregion

	public override void Init ()
	{
		base.Init();
		
		// Set the active alert
		ActiveAlert = this;
		// With ActiveAlert set just above, only this newest alert reacts to Return and to presses;
		// _Closing is cleared so it can accept one press.
		_Closing = false;
		
		// Check for disabled close
		if(_aDisableClose && _CloseButton != null) {
			_CloseButton.SetActive(false);
		}
		
		// Data
		_Title.text = _aTitle;
		_Body.text = _aBody;
		_ButtonTemplate.SetActive(false);
		_ButtonRefs.Clear();
		
		// Create Buttons
		float space = 20;
		float extraPadding = 50;
		Dictionary<Transform, float> buttonSizes = new Dictionary<Transform, float>();
		float totalWidth = 0f;
		int count = 0;
		foreach(KeyValuePair<string, Action> buttons in _aButtons) {
			GameObject button = Instantiate(_ButtonTemplate) as GameObject;
			button.SetActive(true);
			Transform buttonT = button.transform;
			buttonT.parent = _ButtonTemplate.transform.parent;
			buttonT.localScale = _ButtonTemplate.transform.localScale;
			
			// Set the Button ID
			iButton buttonRef = buttonT.GetComponent<iButton>();
			buttonRef._TYPE = buttons.Key;
			_ButtonRefs.Add(buttonRef);
			
			// Set the Label
			UILabel label = buttonT.GetComponentInChildren<UILabel>();
			label.text = buttons.Key;
			UISprite buttonSprite = buttonT.GetComponentInChildren<UISprite>();
			float labelSize = label.relativeSize.x * label.cachedTransform.localScale.x;
			float buttonSize = buttonSprite.relativeSize.x * buttonSprite.cachedTransform.localScale.x;
			// If label plus padding is wider than the sprite, the sprite's x scale is set to that
			// sum and the collider follows at half the scaled width, e.g. label 120, padding 50
			// and relative width 1 give scale 170 and collider 85.
			if(labelSize + extraPadding > buttonSize) {
				// Expand button
				buttonSprite.cachedTransform.localScale = new Vector3((labelSize + extraPadding) / buttonSprite.relativeSize.x, 
					buttonSprite.cachedTransform.localScale.y, 
					buttonSprite.cachedTransform.localScale.z);
				BoxCollider buttonCollider = buttonT.GetComponent<BoxCollider>();
				buttonCollider.size = new Vector3(buttonSprite.relativeSize.x * buttonSprite.cachedTransform.localScale.x * 0.5f,
					buttonCollider.size.y,
					buttonCollider.size.z);
			}
			
			// Determin size
			float _buttonSize = buttonSprite.relativeSize.x * buttonSprite.cachedTransform.localScale.x;
			totalWidth += _buttonSize + space;
			
			buttonSizes.Add(buttonT, _buttonSize);
			count ++;
		}
		
		// Remove the trailing space after the last button
		totalWidth -= space;
		
		// Position them, horizontaly, evenly
		float position = -totalWidth * 0.5f;
		// Each button's centre is the row's left edge plus the widths and gaps before it plus half
		// its own width, e.g. widths 100 and 200 with space 20 give total 320, left edge -160 and
		// centres -110 and 60.
		float pos = 0f;
		foreach(KeyValuePair<Transform, float> kvp in buttonSizes) {
			kvp.Key.localPosition = new Vector3(position + pos + kvp.Value * 0.5f, 
				_ButtonTemplate.transform.localPosition.y, 
				_ButtonTemplate.transform.localPosition.z);
			pos += kvp.Value + space;
		}
		
		// Copy buttons
		_Buttons = new Dictionary<string, Action>(_aButtons);
		
		// Initial alpha
		DisplayUtils.SetUIObjectOpacity(Background, 0f);
		// Content starts two screen heights above its resting place and the background starts
		// transparent; OpenSequence animates both into place.
		Content.transform.localPosition = Vector3.up * (Screen.height * 2);
		
		// Start Open Sequence
		StartCoroutine(OpenSequence());
	}
	
	private IEnumerator OpenSequence() {
		// Turn on alpha
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);
		
		// The content slide starts 0.2 s into the 0.25 s background fade, so the two overlap
		// briefly.
		yield return new WaitForSeconds(0.2f);
		
		// Enable the content
		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.zero;
		tpc.from = Vector3.up * (Screen.height * 2);
	}
	
	private IEnumerator CloseSequence() {
		// Disable the content
		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.up * (Screen.height * -2);
		tpc.from = Vector3.zero;
		
		yield return new WaitForSeconds(0.2f);
		
		// Fade out the background
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
		
		// ActiveTitle is cleared and the view removed only after the slide and fade, about 0.5 s
		// after the press, so the same title stays blocked until then.
		yield return new WaitForSeconds(0.3f);
		
		// Reset ActiveTitle
		ActiveTitle = string.Empty;
		
		// Remove
		RemoveUI(_mID);
	}
	
	public override void OnClose ()
	{
		// ActiveTitle is cleared here too, so an alert with this title is not blocked after the
		// view closes.
		base.OnClose ();
		
		// Reset ActiveTitle
		ActiveTitle = string.Empty;
	}
	
	public override void OnEnterFrame ()
	{
		// Return acts as a press of the first button created, following the order of the button
		// dictionary.
		if(ActiveAlert == this && Input.GetKeyDown(KeyCode.Return)) {
			ButtonPressed(_ButtonRefs[0]);
		}
	}
	
	public override void ButtonPressed (iButton button)
	{
		// _Closing lets only the first valid press count; presses during the close animation do
		// nothing, so a handler runs at most once per alert.
		if(ActiveAlert == this && !_Closing) {
			// A button's _TYPE holds its label, which is the key into _Buttons; a null handler
			// simply closes the alert.
			if(_Buttons.ContainsKey(button._TYPE)) {
				_Closing = true;
				SoundManager.ExecuteSoundEvent("MenuClick");
				if(_Buttons[button._TYPE] != null) {
					_Buttons[button._TYPE]();
				}
				StartCoroutine(CloseSequence());
			}
		}
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		// A context press is handled exactly like a normal press.
		ButtonPressed(button);
	}
}
