/*
 * Shows an update-required modal whose only handled button, "download", opens an external download
 * page. Show returns early once Init has set the static ActiveInstance, so repeated calls do not
 * stack copies.
 */
using UnityEngine;

public class ModalOutdatedApp : iManager {

	#region Static Members

	public static ModalOutdatedApp ActiveInstance;

	#endregion


	#region Private Members

	private bool isReady = true;

	#endregion


	public ModalOutdatedApp() : base() { }

	#region Public Functions

	public static void Show() {
		if(ActiveInstance != null)
			return;

        iManager.DisplayUI("ModalOutdatedApp", -8.5f, true);
	}

	#endregion


	#region Protected Functions

	public override void Init() {
		base.Init ();
		
		ActiveInstance = this;
		isReady = true;
	}
	
	public override void ButtonPressed(iButton button) {
		// Presses are ignored unless isReady is true, and Init sets it to true.
		if(!isReady) return;

		switch(button._TYPE) {
            case "download":                
                Application.OpenURL("http://www.torlanex.example/mightandmayhem/redirect/googleplay.php");
			break;
		}
	}

	public override void ButtonContextPressed(iButton button) {
		ButtonPressed(button);
	}
	
	#endregion
	
}
