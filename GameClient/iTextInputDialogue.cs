/*
 * Shows a modal text prompt with one or more labelled buttons. ShowTextInputDialogue stores the
 * title and a copy of the label-to-handler map in static fields and requests the UI. Init copies
 * them in, builds one button per entry from a hidden template, widens buttons to fit their labels,
 * centres the row and slides the panel in. A handler runs only on non-empty text, and any press
 * that gets past that check closes the dialogue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTextInputDialogue : iManager
{
    public GameObject Background;
    public GameObject Content;
    public GameObject _ButtonTemplate;
    public UILabel _Title;
    public UIInput _TextInput;

    /// <summary>
    /// Only this instance reacts to submits and presses; it is cleared on the first accepted press,
    /// so later presses are ignored while closing.
    /// </summary>
    public static iTextInputDialogue ActiveDialogue;

    private Dictionary<string, Action<string>> _Buttons = new Dictionary<string, Action<string>>();
    private List<iButton> _ButtonRefs = new List<iButton>();

    public static string _aTitle = string.Empty;
    public static Dictionary<string, Action<string>> _aButtons = new Dictionary<string, Action<string>>();
    public static void ShowTextInputDialogue(string title, string button, Action<string> onPressHandler)
    {
        Dictionary<string, Action<string>> dict = new Dictionary<string, Action<string>>();
        dict.Add(button, onPressHandler);

        ShowTextInputDialogue(title, dict);
    }

    public static void ShowTextInputDialogue(string title, Dictionary<string, Action<string>> buttonsAndHandlers)
    {
        _aTitle = title;
        // Copied so later changes to the caller's dictionary do not alter the buttons.
        _aButtons = new Dictionary<string, Action<string>>(buttonsAndHandlers);
        DisplayUI("iTextInputDialogue", -5.6f, false);
    }

    public override void Init()
    {
        base.Init();

        ActiveDialogue = this;

        _Title.text = _aTitle;

        _ButtonTemplate.SetActive(false);

        float spacer = 20;
        float totalWidth = 0.0f;
        int counter = 0;

        Dictionary<Transform, float> weights = new Dictionary<Transform, float>();

        // Create the buttons
        foreach (KeyValuePair<string, Action<string>> pair in _aButtons)
        {
            GameObject newButton = (GameObject)Instantiate(_ButtonTemplate);
            newButton.SetActive(true);
            newButton.transform.parent = _ButtonTemplate.transform.parent;
            newButton.transform.localScale = _ButtonTemplate.transform.localScale;

            iButton button = newButton.GetComponent<iButton>();
            // The label doubles as the button's key into the handler map, so each label is unique
            // as a dictionary key.
            button._TYPE = pair.Key;
            _ButtonRefs.Add(button);

            UILabel text = newButton.GetComponentInChildren<UILabel>();
            text.text = pair.Key;

            UISprite sprite = newButton.GetComponentInChildren<UISprite>();

            // Make sure the button fits the text
            float textWidth = text.relativeSize.x * text.transform.localScale.x * 1.1f;
            // Label width is padded by ten percent before comparing: a 100-wide label needs 110,
            // so a 90-wide sprite is rescaled to 110 and the collider width set to 55.
            float buttonWidth = sprite.relativeSize.x * sprite.transform.localScale.x;

            if (textWidth > buttonWidth)
            {
                sprite.transform.localScale = new Vector3(textWidth / sprite.relativeSize.x, sprite.transform.localScale.y, sprite.transform.localScale.z);

                // and the badge is bigger, so change the collider
                BoxCollider boxy = newButton.GetComponent<BoxCollider>();
                boxy.size = new Vector3(sprite.relativeSize.x * sprite.transform.localScale.x * 0.5f, boxy.size.y, boxy.size.z);
            }

            float width = NGUIMath.CalculateRelativeWidgetBounds(newButton.transform).extents.x * 2.0f;

            totalWidth += width + spacer;

            weights.Add(newButton.transform, width);

            counter++;
        }

        // Removes the spacer added after the last button, so the total is the button widths plus
        // one gap between each pair.
        totalWidth -= spacer;

        float left = _ButtonTemplate.transform.localPosition.x - totalWidth * 0.5f;

        float progress = 0;

        // Position them evenly
        foreach (KeyValuePair<Transform, float> pair in weights)
        {
            // E.g. widths 150 and 200 with a 20 spacer give a total of 370 and a left edge 185
            // left of the template. The first button lands at that edge, the second at left + 170
            // + 25, which is 10 right of the template.
            pair.Key.localPosition = new Vector3(left + progress + ((pair.Value - 150) * 0.5f), _ButtonTemplate.transform.localPosition.y, _ButtonTemplate.transform.localPosition.z);

            progress += pair.Value + spacer;
        }

        _Buttons = new Dictionary<string, Action<string>>(_aButtons);

        DisplayUtils.SetUIObjectOpacity(Background, 0f);

        // The panel starts two screen heights above its rest position; OpenSequence brings it back
        // to zero after the background has begun fading to 0.75.
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);
        yield return new WaitForSeconds(0.2f);
        TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.up * (Screen.height * 2);
    }

    private IEnumerator CloseSequence()
    {
        TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc1.to = Vector3.up * (Screen.height * -2);
        tpc1.from = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        yield return new WaitForSeconds(0.3f);

        RemoveUI(_mID);
    }
    
    public void OnSubmit(string text)
    {
        if (ActiveDialogue != this)
            return;

        if (_ButtonRefs.Count > 0)
        {
            // Press the first button
            ButtonPressed(_ButtonRefs[0]);
        }
    }

    public override void ButtonPressed(iButton button)
    {
        if (ActiveDialogue != this)
            return;

        if (_Buttons.ContainsKey(button._TYPE) && _Buttons[button._TYPE] != null)
        {
            // With empty text the press is ignored and the dialogue stays open; a button without a
            // handler skips this check and just closes it.
            if (_TextInput.text.Length == 0)
                return;

            _Buttons[button._TYPE](_TextInput.text);
        }

        if (ActiveDialogue == this) ActiveDialogue = null;
        StartCoroutine(CloseSequence());
    }
    
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
