/*
 * Shows an info text in a modal and runs an optional callback when it is closed. Show stores both
 * statically for Awake to read, and a Show while one is open is ignored.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class ModalPlaceholder : UI_Menu
{
    public LocalizedText Info;
    static ModalPlaceholder ActiveInstance = null;
    static string _info;
    static Action _completionCallback;

    public static void Show(string info, Action completionCallback)
    {
        if ( null != ActiveInstance )
            return;

        _info = info;
        _completionCallback = completionCallback;
        Display("ModalPlaceholder");
    }

    public static void Hide()
    {
        if ( null == ActiveInstance )
            return;

        ActiveInstance.Close();
    }

    protected override void Awake()
    {
        base.Awake();
        ActiveInstance = this;

        Info.SetText(_info);
    }

    public void OnCloseTapped()
    {
        // The callback runs before Close, and a null callback is skipped.
        if ( null != _completionCallback )
            _completionCallback.Invoke();

        Close();
    }
}
