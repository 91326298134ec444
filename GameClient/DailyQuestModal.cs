/*
 * A modal that fades its background in, slides its content down from off screen and then accepts
 * taps. Any press plays a sound, slides the content off the bottom, fades out and removes the UI.
 * isClickable gates input so taps during either animation are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyQuestModal : iManager
{
    public UILabel Description;

    public UILabel RewardTitle;
    public UILabel RewardDescription;
    public UILabel TapToClose;

    public UISprite RewardIcon;
    public UISprite Background;
    public UISprite Modal;

    public GameObject Content;
    private bool isClickable;

    public static void Show()
    {
        DisplayUI("DailyQuestModal", -7.8f, false);
    }

    public override void Init()
    {
        base.Init();

        Background.alpha = 0;
        // Content starts two screen heights above the centre, off screen, so IntroSequence can
        // slide it into place.
        Content.transform.localPosition = Vector3.up * Screen.height * 2;

        StartCoroutine(IntroSequence());
    }

    private System.Collections.IEnumerator IntroSequence()
    {
        isClickable = false;

        TweenAlpha.Begin(Modal.gameObject, 0.25f, 0.5f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 1);
        yield return new WaitForSeconds(0.2f);

        // The slide starts at 0.2 s and lasts 0.3 s. The later 0.5 s wait enables clicks only
        // after the slide has finished.
        var pos = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        pos.to = Vector3.zero;
        pos.from = Vector3.up * Screen.height * 2;

        yield return new WaitForSeconds(0.5f);

        isClickable = true;

        var pos1 = TweenAlpha.Begin(TapToClose.gameObject, 0.2f);
        pos1.to = 1f;
        pos1.from = 0f;
        iTween.PunchScale(TapToClose.gameObject, new Vector3(1, 1, 0), 1);

    }

    private System.Collections.IEnumerator CloseSequence()
    {
        isClickable = false;

        // Begin's target of zero is overridden just below, so the content moves down to two screen
        // heights below the centre.
        var pos = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        pos.to = Vector3.up * Screen.height * -2;
        pos.from = Vector3.zero;

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(Background.gameObject, 0.25f, 0);
        TweenAlpha.Begin(Modal.gameObject, 0.25f, 0);

        yield return new WaitForSeconds(0.3f);

        // Runs at 0.5 s, after the fades that start at 0.2 s and last 0.25 s have ended.
        RemoveUI(_mID);
    }

    public override void ButtonPressed(iButton button)
    {
        // CloseSequence clears this flag first, so extra taps cannot start a second close.
        if (!isClickable)
            return;

        SoundManager.ExecuteSoundEvent("QuestAccepted");

        StartCoroutine("CloseSequence");
    }

    /// <summary>
    /// A context press is handled exactly like a normal press.
    /// </summary>
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
