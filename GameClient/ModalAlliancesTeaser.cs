/*
 * Shows a teaser modal whose only actions close it. Opening fades the background to 0.75 opacity
 * and slides the content in from above. Closing slides the content out, fades the background and
 * removes the UI. There is no ready flag or single-instance guard, so presses are handled at any
 * time.
 */
using UnityEngine;
using System.Collections;

public class ModalAlliancesTeaser : iManager
{
	public GameObject Background;
	public GameObject Content;

	public static void Show()
	{
        DisplayUI("ModalAlliancesTeaser", -4.6f, false);
	}
	
	public override void Init()
	{
		base.Init();

        DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        StartCoroutine(OpenSequence());
	}
	
	IEnumerator OpenSequence()
	{
        TweenAlpha.Begin (Background.gameObject, 0.25f, 0.75f);
        
        yield return new WaitForSeconds(0.2f);
        
        var tpc1 = TweenPosition.Begin (Content, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        tpc1.from = (Vector3.up * (Screen.height * 2));
	}

    IEnumerator CloseSequence()
    {
        var tpc1 = TweenPosition.Begin (Content, 0.3f, Vector3.zero);
        tpc1.to = (Vector3.up * (Screen.height * -2));
        tpc1.from = Vector3.zero;

        yield return new WaitForSeconds(0.2f);
        
        TweenAlpha.Begin (Background.gameObject, 0.25f, 0.0f);
        yield return new WaitForSeconds(0.3f);
        // Removal comes 0.5 seconds after the slide-out starts (0.2 + 0.3), which lets both tweens
        // finish.
        RemoveUI (_mID);
    }
	
	public override void ButtonPressed (iButton button)
	{
		switch(button._TYPE)
		{
			case "close":
				StartCoroutine (CloseSequence());
                break;
			case "modal":
			    StartCoroutine (CloseSequence());
				break;
		}
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed (button);
	}
}
