/*
 * Shows a text entry dialog with a title, helper text and one button for each entry in a map from
 * button label to handler. The static entry points copy that map and the texts into static fields
 * that Awake reads to build the buttons from a hidden template. A button tap finds the handler by
 * the label stored on the button, passes the current input text to it and closes the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TextInputDialogue : UI_Menu
{
    public GameObject Background;
    public GameObject Content;
    public GameObject ButtonTemplate;
    public LocalizedText Title;
    public LocalizedText HelperText;
    public UnityEngine.UI.InputField TextInput;

    public static string cachedTitle = string.Empty;
    public static string cachedHelperText = string.Empty;
    public static Dictionary<string, System.Action<string>> cachedButtons = new Dictionary<string, System.Action<string>>();

    public static TextInputDialogue ActiveInstance;
    bool isReady;

    public static void ShowTextInputDialogue(string title, string helperText, string button, System.Action<string> onPressHandler)
    {
        // Wraps a single button in a one-entry map so both overloads share the same path.
        Dictionary<string, System.Action<string>> buttons = new Dictionary<string, System.Action<string>>();
        buttons.Add(button, onPressHandler);

        ShowTextInputDialogue(title, helperText, buttons);
    }

    public static void ShowTextInputDialogue(string title, string helperText, Dictionary<string, System.Action<string>> buttonsAndHandlers)
    {
        if (ActiveInstance != null)
        {
            return;
        }

        cachedTitle = title;
        cachedHelperText = helperText;
        // Copying the map stops later changes by the caller from altering this dialog's buttons or
        // handlers.
        cachedButtons = new Dictionary<string, System.Action<string>>(buttonsAndHandlers);

        Display("TextInputDialogue", false);
    }

    public static void Hide()
    {
        // Do not call Close() here because it is Static and can be called at anytime. 
        // Don't want to accidentally close if this modal is not visible.

        if (ActiveInstance != null)
        {
            ActiveInstance.Close();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        ActiveInstance = this;

        Title.SetText(cachedTitle);
        HelperText.SetText(cachedHelperText);

        ButtonTemplate.SetActive(false);
        // Buttons are created in the dictionary's enumeration order, which Dictionary does not
        // guarantee to match insertion order.
        foreach (string btnType in cachedButtons.Keys)
        {
            AddButton(btnType);
        }

        DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);
        StartCoroutine(OpenSequence());
    }

    void AddButton(string type)
    {
        GameObject newButton = Instantiate(ButtonTemplate) as GameObject;
        newButton.SetActive(true);

        RectTransform newButtonRT = newButton.GetComponent<RectTransform>();
        RectTransform templateRT = ButtonTemplate.GetComponent<RectTransform>();
        newButtonRT.SetParent(templateRT.parent);
        newButtonRT.localPosition = templateRT.localPosition;
        newButtonRT.localScale = templateRT.localScale;
        // The label is stored on the button as its Sid so OnButtonTapped can find the matching
        // handler.
        newButton.SetSid(type);

        LocalizedText text = newButton.GetComponentInChildren<LocalizedText>();
        text.SetText(type);
    }

    IEnumerator OpenSequence()
    {
        isReady = false;
        LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.3f);
        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        isReady = false;
        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.2f);
        LeanTween.alpha(Background.gameObject, 0.0f, 0.25f);
        yield return new WaitForSeconds(0.3f);
        Close();
    }

    public void OnButtonTapped(GameObject source)
    {
        if (isReady == false)
        {
            return;
        }

        string buttonId = source.GetSid();

        if (cachedButtons.ContainsKey(buttonId) && cachedButtons[buttonId] != null)
        {
            // With empty input the tap is ignored and the dialog stays open, so a registered
            // handler never receives an empty string.
            if (TextInput.text.Length == 0)
            {
                return;
            }

            cachedButtons[buttonId](TextInput.text);
        }

        // A label with no entry, or with a null handler, closes the dialog without calling
        // anything.
        StartCoroutine(CloseSequence());
    }
}
