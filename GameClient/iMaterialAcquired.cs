/*
 * Shows a single notice for an acquired item, with its title, item name and icon fading in over a
 * particle effect. The static Show overloads store their arguments in static fields, destroy any
 * notice already showing and queue the UI. Init on the new instance then reads those fields. A
 * press, or a timer when the duration is positive, fades everything out. When the title fade ends,
 * the press handler runs and the UI is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class iMaterialAcquired : iManager
{
    public UILabel _Title;
    public UILabel _Name;
    public UISprite _Icon;

    /// <summary>
    /// The static fields carry Show's arguments to Init, since the instance exists only once the
    /// queued UI is created. A second Show before that Init overwrites them.
    /// </summary>
    public static iMaterialAcquired ActiveNotice = null;
    public static String _TitleText = String.Empty;
    public static Int32 _ID = 0;
    public static Single _Duration = 0.0f;
    public static Action _PressHandler = null;
    public static Vector3 _offset;

    private bool _dismissed;

    /// <summary>
    /// Overloads without a duration pass 0, which means no auto-dismiss, and overloads without an
    /// offset pass a zero offset.
    /// </summary>
    public static void Show(string title, int ItemId)
    {
        Show(title, ItemId, 0.0f, null, Vector2.zero);
    }

    public static void Show(string title, int ItemId, Action onPressHandler)
    {
        Show(title, ItemId, 0.0f, onPressHandler, Vector2.zero);
    }

    public static void Show(string title, int ItemId, float durationInSeconds)
    {
        Show(title, ItemId, durationInSeconds, null, Vector2.zero);
    }

    public static void Show(string title, int ItemId, Vector3 offset)
    {
        Show(title, ItemId, 0.0f, null, offset);
    }

    public static void Show(string title, int ItemId, Action onPressHandler, Vector3 offset)
    {
        Show(title, ItemId, 0.0f, onPressHandler, offset);
    }

    public static void Show(string title, int ItemId, float durationInSeconds, Vector3 offset)
    {
        Show(title, ItemId, durationInSeconds, null, offset);
    }

    public static void Show(string title, int ItemId, float durationInSeconds, Action onPressHandler, Vector3 offset)
    {
        // Only the newest notice survives; the previous one is destroyed outright, skipping its
        // fade-out and press handler.
        if (ActiveNotice != null) UnityEngine.Object.Destroy(ActiveNotice.gameObject);

        _TitleText = title;

        _ID = ItemId;
        _Duration = durationInSeconds;
        _PressHandler = onPressHandler;
        _offset = offset;

        DisplayUI("iMaterialAcquired", -1.8f, false);
    }

    public override void Init()
    {
        ActiveNotice = this;

        // An id missing from the item metadata logs an error and removes this UI immediately,
        // before anything is filled in or animated.
        if (!GameMetadata.Items.ContainsKey(_ID))
        {
            DisplayUtils.LogError("iMaterialAcquired.Activate : Invalid Item Id [" + _ID + "] - No Item exists with this Id in GameMetaData.");
            RemoveUI(_mID);
            return;
        }

        Item item = GameMetadata.Items[_ID];

        _Title.text = _TitleText;
        _Name.text = item.Name;

        DisplayUtils.SetItemIcon(item.ID, _Icon);

        // The same offset shifts title, name and icon together; e.g. (0, 50, 0) raises each by 50
        // units.
        _Title.cachedTransform.localPosition += _offset;
        // Each element fades from 0 to 1, the title over 0.2 s and the name and icon over 0.3 s.
        TweenAlpha tweenTitle = TweenAlpha.Begin(_Title.gameObject, 0.2f, 1.0f);
        tweenTitle.method = UITweener.Method.EaseOut;
        tweenTitle.from = 0.0f;

        _Name.cachedTransform.localPosition += _offset;
        TweenAlpha tweenName = TweenAlpha.Begin(_Name.gameObject, 0.3f, 1.0f);
        tweenName.method = UITweener.Method.EaseOut;
        tweenName.from = 0.0f;

        _Icon.cachedTransform.localPosition += _offset;
        TweenAlpha tweenIcon = TweenAlpha.Begin(_Icon.gameObject, 0.3f, 1.0f);
        tweenIcon.method = UITweener.Method.EaseOut;
        tweenIcon.from = 0.0f;

        DisplayUtils.LoadUIParticle("Chest_Drop_Crafting", _Title.gameObject.transform, Vector3.back * 10f);

        // Only a positive duration starts the timer; 0 leaves the notice up until it is pressed.
        if (_Duration > 0)
        {
            StartCoroutine(BeginDuration());
        }
    }

    private void OnDestroy()
    {

    }

    public void OnDismissCompleted(UITweener tween)
    {
        if (_PressHandler != null) _PressHandler();
        RemoveUI(_mID);
    }

    private IEnumerator BeginDuration()
    {
        // After the delay it dismisses only if a notice is still active and a press hasn't already
        // dismissed this one.
        yield return new WaitForSeconds(_Duration);
        if (ActiveNotice != null && !_dismissed) Dismiss();
        yield break;
    }

    private void Dismiss()
    {
        _dismissed = true;
        TweenAlpha tweenTitle = TweenAlpha.Begin(_Title.gameObject, 0.2f, 0.0f);
        tweenTitle.method = UITweener.Method.EaseOut;
        tweenTitle.from = 1.0f;
        // Only the title tween reports completion, so OnDismissCompleted runs once, after its 0.2
        // s fade. The name and icon use the same length and finish together with it.
        tweenTitle.eventReceiver = this.gameObject;
        tweenTitle.callWhenFinished = "OnDismissCompleted";

        TweenAlpha tweenName = TweenAlpha.Begin(_Name.gameObject, 0.2f, 0.0f);
        tweenName.method = UITweener.Method.EaseOut;
        tweenName.from = 1.0f;

        TweenAlpha tweenIcon = TweenAlpha.Begin(_Icon.gameObject, 0.2f, 0.0f);
        tweenIcon.method = UITweener.Method.EaseOut;
        tweenIcon.from = 1.0f;
    }

    public override void ButtonPressed(iButton button)
    {
        // Stops a second press, or the timer after a press, from restarting the fade and calling
        // the handler again.
        if (_dismissed) return;
        Dismiss();
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
