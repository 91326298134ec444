/*
 * Shows a popup menu that follows a world object on screen, with a title, subtitle, helper text
 * and one button per key of a name-to-action dictionary. Static Show stores its arguments in
 * static fields and asks UI_Menu to display the prefab. The instance reads those fields every
 * frame in UpdatePosition. That method projects the target to the screen, picks the top or bottom
 * layout by the vertical half of the screen, and mirrors the layout by the horizontal half. A tap
 * runs the handler whose key equals the tapped button's Sid, but only after the short intro
 * animation, and then closes the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapObjectContextMenu : UI_Menu
{
    #region Public Fields
    public RectTransform Container;

    public RectTransform Top;
    public RectTransform Top_Base;
    public LocalizedText Top_Title;
    public LocalizedText Top_Subtitle;
	public LocalizedText Top_HelperText;
    public GameObject Top_ButtonGrid;
    public GameObject Top_ButtonTemplate;

    public RectTransform Bottom;
    public RectTransform Bottom_Base;
    public LocalizedText Bottom_Title;
    public LocalizedText Bottom_Subtitle;
	public LocalizedText Bottom_HelperText;
    public GameObject Bottom_ButtonGrid;
    public GameObject Bottom_ButtonTemplate;

    public static MapObjectContextMenu ActiveInstance;
    #endregion

    #region Private Fields
    /// <summary>
    /// These point at either the Top_ or the Bottom_ set of references. Setup_Top and Setup_Bottom
    /// assign them, and the rest of the class uses only them.
    /// </summary>
    RectTransform Main;
    RectTransform Base;
    LocalizedText Title;
    LocalizedText Subtitle;
	LocalizedText HelperText;
    GameObject ButtonGrid;
    GameObject ButtonTemplate;
    /// <summary>
    /// Gates OnButtonTapped; it is false until WaitForAnimation has waited out the 0.15 s intro
    /// tween.
    /// </summary>
    bool isReady;
    /// <summary>
    /// These are set once per layout and never reset. So the text, buttons and intro animation are
    /// applied only the first time each layout is chosen. Example: the target drifts from the upper
    /// to the lower half, the bottom layout is filled and animated once, and a later return to the
    /// top does not animate again.
    /// </summary>
    bool topSetup;
    bool bottomSetup;
    /// <summary>
    /// Set by Show and cleared in the new instance's Awake; while it is true, further Show calls
    /// are dropped.
    /// </summary>
    static bool isLoading;
    #endregion

    #region Static Accessables
    //You can statically access these properties in order to change my default behavior before I appear
    public static Dictionary<string, Action> _ButtonsAndHandlers;
    /// <summary>
    /// One static configuration is shared by whichever single menu is active.
    /// </summary>
    public static string _Title;
    public static string _Subtitle;
	public static string _HelperText;
    public static Transform _Target;
    public static Camera _SourceCamera;
    /// <summary>
    /// Screen-pixel offset added to the projected y before it is converted to canvas units.
    /// </summary>
    public static float _yOffset = 0;
    public static bool _RestrictVerticalAccess;
    #endregion

    #region Static Methods
    public static void Show(Camera sourceCamera, Transform target, string button, Action callbackHandler, string title = "", string subtitle = "", string helperText = "", float yOffset = 0, bool restrictVerticalAccess = false)
    {
        // Wraps the single button and handler into a one-entry dictionary.
        Show(sourceCamera, target, new Dictionary<string, Action>() { { button, callbackHandler } }, title, subtitle, helperText, yOffset, restrictVerticalAccess);
    }
    public static void Show(Camera sourceCamera, Transform target, Dictionary<string, Action> buttonsAndHandlers, string title = "", string subtitle = "", string helperText = "",  float yOffset = 0, bool restrictVerticalAccess = false)
    {
        //Ignore attempts to display while loading; hide the current menu if it points at a different target
        if (isLoading)
            return;
        if (ActiveInstance != null)
        {
            // A repeat call for the same target keeps the current menu and ignores the new
            // arguments. A different target hides the current menu before replacing it.
            if (_Target == target)
                return;
            Hide();
        }
        _SourceCamera = sourceCamera;
        _Target = target;
        _Title = title;
        _Subtitle = subtitle;
		_HelperText = helperText;
        _ButtonsAndHandlers = buttonsAndHandlers;
        _yOffset = yOffset;
        _RestrictVerticalAccess = restrictVerticalAccess;
        isLoading = true;
        UI_Menu.Display("MapObjectContextMenu", false);
    }
	public static void Hide()
	{
		if (ActiveInstance != null) {
			ActiveInstance.Close ();
			// Cleared here; Awake of the next menu sets it again.
			ActiveInstance = null;
		}
	}
    #endregion

    #region Protected Methods
    protected override void Awake()
    {
        base.Awake();

        ActiveInstance = this;
        isReady = false;
        isLoading = false;
        // Templates stay inactive; CreateButtonNode activates each clone.
        Top_ButtonTemplate.SetActive(false);
        Bottom_ButtonTemplate.SetActive(false);
        // Positions the menu on its first frame. This closes it at once if the camera or target is
        // missing or the target is inactive.
        UpdatePosition();
    }
    void Setup_Top()
    {
        topSetup = true;
        Top.gameObject.SetActive(true);
        Bottom.gameObject.SetActive(false);
        ButtonGrid = Top_ButtonGrid;
        ButtonTemplate = Top_ButtonTemplate;
        Title = Top_Title;
        Subtitle = Top_Subtitle;
		HelperText = Top_HelperText;
        Main = Top;
        Base = Top_Base;
    }
    void Setup_Bottom()
    {
        bottomSetup = true;
        Top.gameObject.SetActive(false);
        Bottom.gameObject.SetActive(true);
        ButtonGrid = Bottom_ButtonGrid;
        ButtonTemplate = Bottom_ButtonTemplate;
        Title = Bottom_Title;
        Subtitle = Bottom_Subtitle;
		HelperText = Bottom_HelperText;
        Main = Bottom;
        Base = Bottom_Base;
    }
    void RebuildButtons()
    {
        // With a null or empty dictionary, the existing grid contents are left as they are and no
        // buttons are made.
        if (_ButtonsAndHandlers == null || _ButtonsAndHandlers.Count == 0)
            return;
        // The grid is cleared before one button is cloned per key, in dictionary enumeration
        // order.
        DestroyImmediateChildren(ButtonGrid, false);
        foreach (var button in _ButtonsAndHandlers.Keys)
            CreateButtonNode(button);
    }
    Transform CreateButtonNode(string title)
    {
        //Instantiate the button template as an in-scene GameObject
        var button = Instantiate(ButtonTemplate);
        //Always activate the newly created GameObject (may have been disabled or inherit behavior from the template which was disabled)
        button.SetActive(true);
        //Get references to the source Template and to the new GameObject
        var go = button.transform;
        var template = ButtonTemplate.transform;
        //Source the template's Parent and Position data, so that the object shows up properly in the correct location
        go.SetParent(template.parent);
        go.localPosition = template.localPosition;
        go.localScale = template.localScale;
        //Apply the button title as the GameObject's Sid
        button.SetSid(title);
        //Update the button text
        var text = button.GetComponentInChildren<LocalizedText>();
        if (text != null)
            text.SetText(title);
        return go;
    }
    void UpdatePosition()
    {
        // Unity's null check on _SourceCamera and _Target is also true for destroyed objects, so a
        // destroyed or hidden target closes the menu.
        if (_SourceCamera == null || _Target == null || !_Target.gameObject.activeInHierarchy)
        {
            Close();
            return;
        }
        var screenPos = RectTransformUtility.WorldToScreenPoint(_SourceCamera, _Target.position);
        screenPos.y += _yOffset;
        // Dividing by the canvas scaleFactor turns screen pixels into canvas units: with
        // scaleFactor 2, a screen point (800, 600) becomes (400, 300).
        Container.anchoredPosition = screenPos / this.gameObject.GetComponent<Canvas>().scaleFactor;
        // Uses Camera.main rather than _SourceCamera; viewport values run 0..1, so y > 0.5 is the
        // upper half.
        var viewportPos = Camera.main.ScreenToViewportPoint(Container.position);
        var updateVisuals = false;
        // The top layout is used in the upper half unless vertical access is restricted; otherwise
        // the bottom layout is used, so restrictVerticalAccess always forces the bottom.
        if (viewportPos.y > 0.5f && !_RestrictVerticalAccess)
        {
            updateVisuals = !topSetup;
            Setup_Top();
        }
        else
        {
            updateVisuals = !bottomSetup;
            Setup_Bottom();
        }
        if (viewportPos.x < 0.5f)
        {
            // Math.Abs makes this idempotent each frame: in the left half a panel at x -40 moves
            // to 40 and gets a negative x scale, which mirrors it. The right half restores
            // negative x and positive scale.
            Main.anchoredPosition = new Vector3(Math.Abs(Main.localPosition.x), Main.localPosition.y);
            Main.localScale = new Vector3(-Math.Abs(Main.localScale.x), Main.localScale.y, Main.localScale.z);
            Base.localScale = new Vector3(-Math.Abs(Base.localScale.x), Base.localScale.y, Base.localScale.z);
        }
        else if (viewportPos.x >= 0.5f)
        {
            Main.anchoredPosition = new Vector3(-Math.Abs(Main.localPosition.x), Main.localPosition.y);
            Main.localScale = new Vector3(Math.Abs(Main.localScale.x), Main.localScale.y, Main.localScale.z);
            Base.localScale = new Vector3(Math.Abs(Base.localScale.x), Base.localScale.y, Base.localScale.z);
        }
        if (updateVisuals)
        {
            //Turn off the text labels if they are effectively empty
            if (_Title.Length <= 1)
                Title.gameObject.SetActive(false);
            if (_Subtitle.Length <= 1)
                Subtitle.gameObject.SetActive(false);
            if (_HelperText.Length <= 1)
                HelperText.gameObject.SetActive(false);
            //Update all text contents
            RebuildButtons();
            Title.SetText(_Title);
            Subtitle.SetText(_Subtitle);
            HelperText.SetText(_HelperText);
            //This is just for aesthetics, to animate the prompt into existance so that it doesn't suddenly pop into existance
            LeanTween.scale(Main.gameObject, Main.localScale, 0.15f).setFrom(new Vector3(0.5f, 0.5f, 1)).setEase(LeanTweenType.easeOutBack);
            DisplayUtils.FadeUIObjectOpacity(Main.gameObject, 0f, 1f, 0.1f, false);
            // Taps are blocked until this coroutine finishes, which matches the 0.15 s scale
            // tween.
            StartCoroutine(WaitForAnimation());
        }
    }
    protected override void Update()
    {
        base.Update();
        UpdatePosition();
    }
    IEnumerator WaitForAnimation()
    {
        isReady = false;
        yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.15f));
        isReady = true;
    }
    #endregion

    #region Callbacks
    public void OnButtonTapped(GameObject source)
    {
        // Early taps are ignored without closing the menu.
        if (!isReady)
            return;
        // Only the first key equal to the button's Sid is invoked. Close runs after the loop even
        // when no key matches.
        foreach (var button in _ButtonsAndHandlers.Keys)
        {
            if (button == source.GetSid())
            {
                if (_ButtonsAndHandlers[button] != null)
                    _ButtonsAndHandlers[button]();
                isReady = false;
                break;
            }
        }
        Close();
    }
    #endregion
}
