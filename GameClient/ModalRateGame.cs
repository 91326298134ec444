/*
 * Asks the player to rate the game with one to five stars, defaulting to five. Star buttons
 * recolor the row through UpdateStars. Submit sends 4 or 5 stars to an external page and shows an
 * in-game thank-you alert for lower ratings. It then logs the rating as a one-time analytics event
 * and closes. Input is ignored before the slide-in begins and once closing starts, and the static
 * instance guard keeps Show from opening another copy.
 */
using UnityEngine;
using System.Collections;

public class ModalRateGame : iManager {
	
	#region Public Members
	
	// prefab links
	public GameObject Background;
	public GameObject Content;

	public UISprite Star1;
	public UISprite Star2;
	public UISprite Star3;
	public UISprite Star4;
	public UISprite Star5;
	
	#endregion
	
	#region Private Members
	
	// data
	private static ModalRateGame ActiveInstance;
	
	/// <summary>
	/// False until OpenSequence has waited 0.2 s, and false again from the start of CloseSequence,
	/// which blocks a second submit or cancel.
	/// </summary>
	private bool isReady;
	private int selectedStars = 5;
	
	#endregion
	
	public ModalRateGame() : base() { }
	
	#region Public Functions
	
	public static void Show() {
		if(ActiveInstance != null)
			return;
		
		iManager.DisplayUI("ModalRateGame", -7.6f, false);
	}
	
	
	#endregion
	
	
	#region Protected Functions
	
	public override void Init () {
		base.Init ();
		
		ActiveInstance = this;

		DisplayUtils.SetUIObjectOpacity(Background, 0);
		this.Content.transform.localPosition =  Vector3.up * (Screen.height*2);
		
		StartCoroutine(OpenSequence());

		UpdateStars();
	}
	
	private IEnumerator OpenSequence() {
		TweenAlpha.Begin(Background, 0.25f, 0.50f);
		
		yield return new WaitForSeconds(0.2f);
		
		TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc1.to = Vector3.zero;
		tpc1.from = Vector3.up * (Screen.height*2);

		isReady = true;
	}
	
	private IEnumerator CloseSequence() {
		isReady = false;
		TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc1.to = Vector3.up * (Screen.height * -2);
		tpc1.from = Vector3.zero;
		
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(Background, 0.25f, 0);
		
		yield return new WaitForSeconds(0.3f);
		iManager.RemoveUI(this._mID);
	}
	
	private void UpdateStars() {
		// Stars up to the selected count get the cyan tint and the rest stay white; e.g. a
		// selection of 3 tints Star1 through Star3.
		Star1.color = selectedStars > 0 ? new Color(0, 1.0f, 1.0f) : Color.white;
		Star2.color = selectedStars > 1 ? new Color(0, 1.0f, 1.0f) : Color.white;
		Star3.color = selectedStars > 2 ? new Color(0, 1.0f, 1.0f) : Color.white;
		Star4.color = selectedStars > 3 ? new Color(0, 1.0f, 1.0f) : Color.white;
		Star5.color = selectedStars > 4 ? new Color(0, 1.0f, 1.0f) : Color.white;
	}
	
	#endregion
	
	#region Event Handlers
	
	public override void ButtonPressed(iButton button) {
		
		if(ActiveInstance != this)
			return;
		
		if(!isReady) return;

		switch(button._TYPE)
		{
			case "star1":
				SoundManager.ExecuteSoundEvent("MenuClick");
				selectedStars = 1;
				UpdateStars();
				break;
			case "star2":
				SoundManager.ExecuteSoundEvent("MenuClick");
				selectedStars = 2;
				UpdateStars();
				break;
			case "star3":
				SoundManager.ExecuteSoundEvent("MenuClick");
				selectedStars = 3;
				UpdateStars();
				break;
			case "star4":
				SoundManager.ExecuteSoundEvent("MenuClick");
				selectedStars = 4;
				UpdateStars();
				break;
			case "star5":
				SoundManager.ExecuteSoundEvent("MenuClick");
				selectedStars = 5;
				UpdateStars();
				break;
			case "submit":
				SoundManager.ExecuteSoundEvent("Submit");
				// Only 4 or 5 stars lead to the external page.
				if(selectedStars > 3) {
					Application.OpenURL("http://www.torlanex.example/mightandmayhem/redirect/googleplay.php");
				}
				else 
				{
					iAlert.ShowAlert("Thank you!", "We are constantly striving to improve the game. Be sure to check out our forums for upcoming news and events! Now get back out there and keep battling!", "Sounds good!");
				}

				ApmetrixCustom.logOneTimeEvent(2, "streaming", new string[]{"RatedGame", selectedStars.ToString()});

				StartCoroutine(CloseSequence());
				break;
			case "modal":
			case "cancel":
				// Cancel and backdrop presses turn character clicking back on before closing.
				ClickableCharacter.ClickAllOn();
				SoundManager.ExecuteSoundEvent("MenuClick");
				StartCoroutine(CloseSequence());
				break;
		}
	}
	
	public override void ButtonContextPressed (iButton button) {
		ButtonPressed(button);
	}
	
	#endregion
	
}
