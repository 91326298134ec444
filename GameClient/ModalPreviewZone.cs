/*
 * Displays a preview card for a chosen zone, then runs a continuation callback when the player
 * dismisses it. Show stores the zone id and callback in static fields before asking the UI system
 * to build the prefab. Init later reads those fields to fill the name, flavor text and banner.
 * Init parks the content off-screen and starts the open animation. A continue or backdrop press
 * runs the close animation, which calls the callback, removes the UI and may hand off to the
 * first-battle tutorial step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalPreviewZone : iManager
{
    #region Public Members

	// prefab links
	public UILabel Name;
	public UILabel Flavor;
	public UISprite ZoneBanner;
	
	public UISprite Background;
	public UISprite Modal;

	public GameObject Content1;
	public GameObject Content2;

	public GameObject ContinueButton;
	#endregion
	
	#region Private Members
	
	// data
    public static System.Action cachedCallbackFunction;
    #endregion
	
	public ModalPreviewZone() : base() { }
    /// <summary>
    /// Static so Show can set it before the instance exists. A value of -1, or any id other than 12
    /// or 13, falls to the default Bandaku text in Init.
    /// </summary>
    private static int ZoneId = -1;
    /// <summary>
    /// Stops a second press during the close animation from starting CloseSequence again.
    /// </summary>
    private bool closing = false;
	#region Public Functions
	
	public static void Show(int zoneId, System.Action callbackFunction) {
		ZoneId = zoneId;
		cachedCallbackFunction = callbackFunction;
		
		iManager.DisplayUI("ModalPreviewZone", -4.6f, false);
	}
	
	
	#endregion
	
	
	#region Protected Functions

	public override void Init () {
		base.Init ();
		closing = false;
		// Everything starts fully transparent and two screen heights above centre, e.g. y = 2560
		// on a 1280-pixel-tall screen, which OpenSequence then fades and slides from.
		Background.alpha = 0;
		Modal.alpha = 0;
		this.Content1.transform.localPosition =  Vector3.up * (Screen.height*2);
		this.Content2.transform.localPosition =  Vector3.up * (Screen.height*2);
		switch(ZoneId) {
		case 12:
			this.Name.text = "Moku Islands";
			this.Flavor.text = "While the volcanic island has been dormant for centuries, the spread of darkness has created a burning fury that rises under the surface.\n\nThat doesn't concern the bandits and pirates who make a living pillaging the high seas. With the fate of the world hanging in the balance, the pursuit of profits still consumes these outlaws. The only thing they fear is the great Kraken inhabiting the depths, for no ship can withstand its monstrous tentacles.";
			DisplayUtils.SetBanner("bR1", "bR1_13", this.ZoneBanner);
			break;
		case 13:
			this.Name.text = "The Wastelands";
			this.Flavor.text = "Once the heart and home of the Ancients, these lands now bear the mark of corruption from the Otherworld.\n\nLike the Ancients themselves, any traces of The Wastelands' history were consumed by the spreading of the Void Moor. It is rumored that Battle Bot departed the Old Kingdom in search of the Ancients' temple, but many believe the legendary swamp monster devoured him whole.";
			DisplayUtils.SetBanner("bR1", "bR1_12", this.ZoneBanner);
			break;
		default:
			this.Name.text = "Bandaku";
			this.Flavor.text = "The mountainous region known as Bandaku remains unsettled due to its harsh climates, but far greater dangers await those who venture here.\n\nEndlessly clawing for survival, the ravenous creatures inhabiting the snowy climes will not hesitate to attack at the first provocation. However, the mysteries hiding deep inside the mountains spawn true dread among the citizens of the realm. Many have dared to enter, but no one has ever returned.";
			DisplayUtils.SetBanner("bR1", "bR1_14", this.ZoneBanner);
			break;
		}

		StartCoroutine(OpenSequence());
	}

	private IEnumerator OpenSequence() {
		// The button stays hidden while content arrives: the slide ends 0.5 s after the start, and
		// the button returns at 0.7 s.
		ContinueButton.SetActive(false);
		TweenAlpha.Begin(Background.gameObject, 0.25f, 1);
		TweenAlpha.Begin(Modal.gameObject, 0.25f, 1);
		
		yield return new WaitForSeconds(0.2f);

		TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
		tpc1.to = Vector3.zero;
		// Begin already targets zero; from is overwritten so the slide starts two screen heights
		// up.
		tpc1.from = Vector3.up * (Screen.height*2);

		TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
		tpc2.to = Vector3.zero;
		tpc2.from = Vector3.up * (Screen.height*2);

		yield return new WaitForSeconds(0.5f);
		ContinueButton.SetActive(true);
	}
	
	private IEnumerator CloseSequence() {
		TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
		// Content exits two screen heights below, the opposite side from where it entered.
		tpc1.to = Vector3.up * (Screen.height * -2);
		tpc1.from = Vector3.zero;

		TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
		tpc2.to = Vector3.up * (Screen.height * -2);
		tpc2.from = Vector3.zero;
		
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0);
		TweenAlpha.Begin(Modal.gameObject, 0.25f, 0);
		
		// The callback runs before RemoveUI, once the 0.25 s fade started 0.3 s earlier has
		// finished.
		yield return new WaitForSeconds(0.3f);
		if(cachedCallbackFunction != null) {
			cachedCallbackFunction();
		}
		iManager.RemoveUI(this._mID);

		// On the first mission, while the tutorial sequence is unfinished, closing the preview
		// hands control to the tutorial's first battle map step.
		if(Account.CurrentMission == 1 && !TutorialManager.Instance.SequenceTutOver) {
			TutorialManager.Instance.FirstBattleMap();
		}
	}
	
	
	#endregion
	
	#region Event Handlers

	public override void ButtonPressed(iButton button) {
		SoundManager.ExecuteSoundEvent("ModalMenuClick");
		
		switch(button._TYPE) {				
		// A backdrop press and the continue button both dismiss the card.
		case "modal":
		case "continue":
			if(closing) break;
			closing = true;
			StartCoroutine(CloseSequence());
			break;
		}
	}
	
	public override void ButtonContextPressed (iButton button) {
		ButtonPressed(button);
	}

	#endregion
	
}
