/*
 * Displays a refer-a-friend panel. It fades a backdrop to 0.75 opacity and slides the content down
 * from two screen heights up. A close or backdrop press slides the content out downward, fades the
 * backdrop and removes the panel after 0.5 s.
 */
using UnityEngine;
using System.Collections;

public class ModalReferAFriend : iManager {
	
	#region Public Members
	
	// prefab links
	public GameObject Background;
	public GameObject Content;
	
	#endregion
	
	public ModalReferAFriend() : base() { }

	#region Public Functions
	
	public static void Show() {
		
		iManager.DisplayUI("ModalReferAFriend", -4.6f, false);
	}
	
	
	#endregion
	
	
	#region Protected Functions
	
	public override void Init () {
		base.Init ();

		DisplayUtils.SetUIObjectOpacity(Background, 0);
		this.Content.transform.localPosition =  Vector3.up * (Screen.height*2);

		StartCoroutine(OpenSequence());
	}
	
	private IEnumerator OpenSequence() {
		TweenAlpha.Begin(Background, 0.25f, 0.75f);
		
		yield return new WaitForSeconds(0.2f);
		
		TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc1.to = Vector3.zero;
		tpc1.from = Vector3.up * (Screen.height*2);
	}
	
	private IEnumerator CloseSequence() {
		
		// The backdrop fade starts 0.2 s into the 0.3 s slide. RemoveUI follows at 0.5 s, after
		// both have finished.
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
		switch(button._TYPE) {				
		case "modal":
		case "close":
			StartCoroutine(CloseSequence());
			break;
		}
	}
	
	public override void ButtonContextPressed (iButton button) {
		ButtonPressed(button);
	}
	
	#endregion
	
}
