/*
 * Holds one context menu entry: a title, a callback that takes an object, and a type tag, all set
 * by the constructor and readable through properties.
 */
using System;


public class iContextMenuData
{
    public enum Types
    {
        Positive,
        Negative,
        Neutral,
        Disabled
    }

    public Types _Type;
    public string _Title;
    public Action<object> _Action;
    public string Title { get { return _Title; } }
    public Action<object> Action { get { return _Action; } }
    public Types Type { get { return _Type; } }

    public iContextMenuData(string title, Action<object> action, Types type)
    {
        _Title = title;
        _Type = type;
        _Action = action;
    }
}
