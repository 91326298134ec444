/*
 * Shows a popup of buttons at a screen position, one button per iContextMenuData, and runs the
 * tapped item's Action with an object the caller supplies. Show stores the position, return
 * object, items and dismiss callback in static fields, closes any open menu, then displays a new
 * one. Awake reads those statics, so they must be set before the menu is displayed. Awake then
 * picks the top or bottom layout from the position, clones one button per item and indexes the
 * items by Title so a tap can find its item.
 */
#region USING STATEMENTS

using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

#endregion USING STATEMENTS

public class iContextMenu : UI_Menu 
{
    #region PUBLIC VARIABLE DECLARATIONS

    #region INSPECTOR VARS

    public RectTransform Container;
    public GameObject Top;
    public GameObject Bottom;

    public RectTransform Top_ButtonTemplate;
    public RectTransform Bottom_ButtonTemplate;

    /// <summary>
    /// Points at Top_ButtonTemplate or Bottom_ButtonTemplate. It is chosen in Awake before any
    /// button is cloned.
    /// </summary>
    private RectTransform ButtonTemplate;

    #endregion INSPECTOR VARS

    #region EVENTS
    
	#endregion EVENTS

    #endregion PUBLIC VARIABLE DECLARATIONS

    #region PRIVATE VARIBALE DECLARATIONS

    private Vector2 lastPosition;

    /// <summary>
    /// This menu's own copy of the static OnDismiss, taken in Awake, so a later Show that replaces
    /// OnDismiss does not change which callback this menu runs.
    /// </summary>
    private Action dismissCallback;

    private Dictionary<string, iContextMenuData> Buttons = new Dictionary<string, iContextMenuData>();
    private List<GameObject> ButtonRefs = new List<GameObject>();

    #endregion PRIVATE VARIABLE DECLARATIONS

    #region PUBLIC STATIC METHODS

    public static Action OnDismiss;
    /// <summary>
    /// Static, so it holds the object from the latest Show. OnButtonTapped passes it to the item's
    /// Action.
    /// </summary>
    public static object ReturnObject;
    public static iContextMenuData[] ButtonData;

    public static Vector2 TargetPosition;
    public static iContextMenu ActiveInstance;

    public static void Show(Vector2 pos, object returnObject, iContextMenuData[] contextItems)
    {
        Show(pos, returnObject, contextItems, null);
    }

    public static void Show(Vector2 pos, object returnObject, iContextMenuData[] contextItems, Action onDismiss)
    {
        OnDismiss = onDismiss;
        ReturnObject = returnObject;
        TargetPosition = pos;
        ButtonData = contextItems;

        // The previous menu is closed after the statics are set. It still runs its own
        // dismissCallback copy, not the new one.
        Hide();

        UI_Menu.Display("iContextMenu", false);
    }

    public static void Hide()
    {
        if (ActiveInstance == null)
            return;

        ActiveInstance.Close();
    }

    /// <summary>
    /// Closes any open context menu (the lists and tabs call this before they rebuild or move).
    /// </summary>
    public static void Clear()
    {
        Hide();
    }

    #endregion PUBLIC STATIC METHODS

    #region UNITY CLASS METHODS

    protected override void Awake()
    {
        base.Awake();

        ActiveInstance = this;
        dismissCallback = OnDismiss;

        Top_ButtonTemplate.gameObject.SetActive(false);
        Bottom_ButtonTemplate.gameObject.SetActive(false);

        // Places the container at the requested point, given in the same units as Screen.height.
        Container.position = new Vector3(TargetPosition.x, TargetPosition.y, 0);

        // A position in the lower half picks the top layout. With Screen.height 1080, y 300 gives
        // 0.28 and so Setup_Top; y 800 gives 0.74 and so Setup_Bottom.
        if ((TargetPosition.y / Screen.height) < 0.5f)
            Setup_Top();
        else
            Setup_Bottom();

        

        ButtonRefs.Clear();

        foreach (var button in ButtonData)
            ButtonRefs.Add(AddContextButton(button));

        // Dictionary.Add throws on a repeated key, so each item's Title must be unique.
        Buttons = new Dictionary<string, iContextMenuData>();

        foreach (var button in ButtonData)
            Buttons.Add(button.Title, button);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Runs the dismiss callback when the menu is destroyed, unless OnButtonTapped has already
        // run it and cleared it.
        if (dismissCallback != null)
            dismissCallback();
    }

    #endregion UNITY CLASS METHODS

    #region PRIVATE CLASS METHODS

    private void Setup_Top()
    {
        Top.SetActive(true);
        Bottom.SetActive(false);

        ButtonTemplate = Top_ButtonTemplate;
    }

    private void Setup_Bottom()
    {
        Top.SetActive(false);
        Bottom.SetActive(true);

        ButtonTemplate = Bottom_ButtonTemplate;
    }

    GameObject AddContextButton(iContextMenuData data)
    {
        // Each clone takes the template's parent, local position and scale. The template itself
        // stays inactive.
        var buttonObj = (GameObject)GameObject.Instantiate(ButtonTemplate.gameObject);
        buttonObj.SetActive(true);

        var buttonTransform = buttonObj.GetComponent<RectTransform>();
        buttonTransform.SetParent(ButtonTemplate.parent);
        buttonTransform.localPosition = ButtonTemplate.localPosition;
        buttonTransform.localScale = ButtonTemplate.localScale;

        // The Sid carries the title so OnButtonTapped can find the item through GetSid.
        buttonObj.SetSid(data.Title);

        // Set Button 9-slice style, if needed
        Image bg = buttonObj.GetComponentInChildren<Image>();
        if (bg != null)
        {
            // Types with no case here keep the template's sprite.
            switch (data.Type)
            {
                case iContextMenuData.Types.Negative:
                    bg.sprite = SpriteMap.GetSprite("button_peach");
                    break;
                case iContextMenuData.Types.Positive:
                    bg.sprite = SpriteMap.GetSprite("9slice_button");
                    break;
                case iContextMenuData.Types.Neutral:
                    bg.sprite = SpriteMap.GetSprite("9slice_button");
                    break;
                case iContextMenuData.Types.Disabled:
                    bg.sprite = SpriteMap.GetSprite("button_inactive");
                    break;
            }
        }

        LocalizedText text = buttonObj.GetComponentInChildren<LocalizedText>();
        if (text != null)
        {
            text.SetText(data.Title, StringContainers.Local);
        }



        return buttonObj;
    }

    #endregion PRIVATE CLASS METHODS

    #region PUBLIC CLASS METHODS

    public void OnButtonTapped(GameObject button)
    {
        string sid = button.GetSid();

        // A tap on an unknown title, or on an item with no Action, still dismisses and closes the
        // menu, just without the sound or the action.
        if (Buttons.ContainsKey(sid) && Buttons[sid] != null && Buttons[sid].Action != null)
        {
            SoundManager.ExecuteSoundEvent("ContextClick");
            Buttons[sid].Action(ReturnObject);
        }

        if (dismissCallback != null)
        {
            dismissCallback();
            // Nulled so OnDestroy does not invoke the same callback a second time.
            dismissCallback = null;
        }

        Close();
    }

    public void OnCloseTapped()
    {
        Close();
    }
    
    #endregion PUBLIC CLASS METHODS
}
