/*
 * Credits screen that routes button presses either to external web pages or back to the settings
 * screen. An isReady flag gates every press: Init sets it, and the close coroutine clears it
 * before removing the UI. Presses that arrive while the screen is closing are therefore dropped.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TorlaNex.MightAndMayhem;
using TorlaNex.MightAndMayhem.Client.Data;

using UnityEngine;

public class CreditsMenu : iManager
{
    // references to scene objects
    public GameObject Background;
    public GameObject Content1;
    public GameObject Content2;

    // singleton-like object for event sending
    public static CreditsMenu ActiveInstance = null;

    // indicates if something is done playing and we can start another thing
    bool isReady = false;

    // ---------------------------------------------------------------------
    static public void Show()
    {
        // Nothing is displayed while an instance has already registered itself in Init.
        if (ActiveInstance == null)
            iManager.DisplayUI("CreditsMenu", -3.4f, false);
    }

    // ---------------------------------------------------------------------
    public override void Init()
    {
        base.Init();

        ActiveInstance = this;
        isReady = true;
    }

    // -------------------------------------------------------------------------
    protected IEnumerator OpenSequence()
    {
        // Fades the background toward 0.75 alpha over 0.25 seconds; the 0.2-second wait lets most
        // of the fade finish before the content slides in.
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);
        yield return new WaitForSeconds(0.2f);

        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        // from is overwritten after Begin, so each panel slides from two screen heights above down
        // to its local origin; on a 1080-pixel-high screen it starts 2160 units up.
        tpc1.from = Vector3.up * (Screen.height * 2);
        
        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.zero;
        tpc2.from = Vector3.up * (Screen.height * 2);
        
        isReady = true;
    }

    // -------------------------------------------------------------------------
    protected IEnumerator CloseSequence()
    {
        // Clearing the flag before waiting a frame makes ButtonPressed ignore a second close
        // press, so removal cannot be started twice.
        isReady = false;
        yield return null;

        // Remove the UI
        iManager.RemoveUI(_mID);
    }

    // ---------------------------------------------------------------------
    public override void OnClose()
    {
        base.OnClose();
    }

    // ---------------------------------------------------------------------
    public override void ButtonPressed(iButton button)
    {
        // Presses are ignored until Init or the open sequence sets isReady, and again once closing
        // has begun.
        if (!isReady) return;

        SoundManager.ExecuteSoundEvent("MenuClick");

        if (button._CLASS == iManager.iCLASS.iButton)
        {
            switch(button._TYPE)
            {
            case "eula":
                Application.OpenURL("http://www.studio.example/mightandmayhem");
                break;

            case "legal":
                Application.OpenURL("http://www.studio.example/terms.html");
                break;

            case "privacy":
                Application.OpenURL("http://www.studio.example/privacypolicy.html");
                break;

            case "georgia":
                Application.OpenURL("http://www.tourgeorgiafilm.com");

                break;

            // The settings screen is requested before this screen's removal starts.
            case "closeButton":
                SettingsMenu.Show();
                StartCoroutine(CloseSequence());

                break;
            }
        }
    }

    // ---------------------------------------------------------------------
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
