/*
 * Lets the player edit the alliance announcement title and body. Init prefills both inputs from
 * Account.Alliance, records itself as ActiveInstance and slides the panel in; submit sends
 * censored copies of the two texts and closes, and cancel just closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ModalEditAllianceAnnouncement : iManager
{
	public GameObject Background;
	public GameObject Content;
	public UIInput TitleInput;
    public UIInput BodyInput;

	private static ModalEditAllianceAnnouncement ActiveInstance;
	private bool isReady;
	
	public ModalEditAllianceAnnouncement (){}
	
	//#################################################################################################
	//##	Module Functions
	//#################################################################################################

	public static void Show()
	{
		// While an instance is recorded, further calls do nothing, so a second editor is not
		// stacked on the first.
		if (ActiveInstance != null)
			return;
		
		DisplayUI("ModalEditAllianceAnnouncement" , -7.6f);
	}

	//#################################################################################################
	//##	Framework Functions
	//#################################################################################################
	
	public override void  Init ()
	{
		base.Init ();
		
		ActiveInstance = this;

		TitleInput.text = Account.Alliance.AnnouncementTitle; 
        BodyInput.text = Account.Alliance.AnnouncementMessage;
		
		DisplayUtils.SetUIObjectOpacity (Background, 0);
		Content.transform.localPosition = Vector3.up * Screen.height * 2;
		StartCoroutine(OpenSequence ());
	}
	
	private IEnumerator OpenSequence()
	{
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0.5f );
		
		yield return new WaitForSeconds(0.2f);
		
		var tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.zero;
		tpc.from = Vector3.up * Screen.height * 2;
		
		// Buttons stay inert until here, about 0.2 s after Init, when the slide-in has only begun.
		isReady = true;
	}

	private IEnumerator CloseSequence()
	{
		isReady = false;

		var tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.up * Screen.height * -2;
		tpc.from = Vector3.zero;
		
		yield return new WaitForSeconds(0.2f);
		
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0f );

		yield return new WaitForSeconds(0.3f);
		
		RemoveUI (_mID);
	}
	
	public override void  ButtonPressed (iButton button)
	{
		// Presses are handled only by the instance last recorded in Init.
		if (ActiveInstance != this)
			return;
		
		if (!isReady)
			return;
		
		switch (button._TYPE)
		{
		case "submit":
			// Both fields pass through DisplayUtils.CensorMessage before sending, and the modal
			// closes straight away without waiting for any reply.
			GameOperations.EditAllianceAnnouncement (DisplayUtils.CensorMessage (TitleInput.text), DisplayUtils.CensorMessage (BodyInput.text));
			StartCoroutine(CloseSequence ());
			break;
		case "cancel":
			StartCoroutine(CloseSequence ());
			break;
		}
	}
	
	/// <summary>
	/// Context presses go to the same handler, so they act exactly like normal presses.
	/// </summary>
	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed (button);
	}
}
