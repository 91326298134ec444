/*
 * Lists each language in GameMetadata as a tappable copy of a hidden template, highlights the
 * current one, and switches language when another is tapped. Awake subscribes to
 * Localization.OnLanguageChanged, builds the list and starts the slide-in. A tap shows a wait
 * screen and calls SetLanguage; when the change event arrives the wait screen is hidden and the
 * modal slides out, reopens the settings menu and closes. isReady blocks taps during the
 * animations and while a change is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class ModalLanguageSelector : UI_Menu
{

    public GameObject Background;
    public GameObject Content;
    public GameObject Template;

    public static ModalLanguageSelector ActiveInstance = null;
    GameObject currentSelection = null;
    bool isReady = false;

    public static void Show()
    {
        if ( null != ActiveInstance )
            return;

        Display("ModalLanguageSelector");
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
        // The handler is removed in OnDestroy; without that the static event would keep calling
        // into this instance after it is destroyed.
        Localization.OnLanguageChanged += OnLanguageChanged;

        Template.SetActive(false);
        RebuildSelections();

        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);
        StartCoroutine( OpenSequence() );
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Localization.OnLanguageChanged -= OnLanguageChanged;
    }

    IEnumerator OpenSequence()
    {
        isReady = false;

        LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(0.3f);
        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        isReady = false;

        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInQuad);
        yield return new WaitForSeconds(0.2f);
        LeanTween.alpha( Background.gameObject, 0f, 0.25f );
        yield return new WaitForSeconds(0.3f);
        // The settings menu is shown before Close on both exit paths, the close button and a
        // finished language change.
        SettingsMenu.Show();
        Close();
    }

    public void RebuildSelections()
    {
        GameObject currentNode = null;

        foreach ( var langId in GameMetadata.Languages.Keys.ToList() )
        {
            GameObject node = AddLanguageNode( langId );
            if ( null == node )
                continue; // issue making node

            // The first node built is kept as a fallback, and the node of the current language
            // replaces it when reached, so the highlight lands on the current language or else on
            // the first listed one.
            if ( langId == Localization.CurrentLanguage ||
                null == currentNode )
            {
                currentNode = node;    
            }
        }

        if ( null != currentNode )
            LanguageSelected(currentNode);
    }

    GameObject AddLanguageNode( int id )
    {
        Language lang = GameMetadata.Languages[id];

        var newNode = Instantiate(Template);
        newNode.SetActive(true);

        Transform _tx = newNode.transform;
        Transform _template = Template.transform;

        _tx.SetParent( _template.parent );
        _tx.localPosition = _template.localPosition;
        _tx.localScale = _template.localScale;

        // The language id is stored on the node so OnLanguagePressed can read it back from the
        // tapped object.
        newNode.SetId( id );
        newNode.GetComponentInChildren<LocalizedText>().SetText( lang.LocalizedName, id );
        return newNode;
    }

    /// <summary>
    /// Only one node is tinted at a time: the previous selection is reset to white before the new
    /// one gets a pale green tint.
    /// </summary>
    void LanguageSelected(GameObject node)
    {
        if ( null != currentSelection )
            currentSelection.GetComponentInChildren<Image>().color = new Color(1f,1f,1f);

        currentSelection = node;
        currentSelection.GetComponentInChildren<Image>().color = new Color(0.7f, 1f, 0.8f);
    }

    void OnLanguageChanged()
    {
        ModalWaitScreen.Hide();
        StartCoroutine(CloseSequence());
    }

    public void OnLanguagePressed(GameObject source)
    {
        if (!isReady)
            return;

        // Tapping the language already in use does nothing and leaves isReady set.
        if ( source.GetId() == Localization.CurrentLanguage )
            return;

        if ( null == GameMetadata.Languages || GameMetadata.Languages.Count <= 0 )
        {
            Debug.LogErrorFormat("GameMetadata.Languages is null or empty");
            return;
        }

        // Cleared here and not set again; the modal waits for OnLanguageChanged to close it.
        isReady = false;

        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        LanguageSelected(source);
        ModalWaitScreen.Show( Localization.GetString(5057) );
        Localization.SetLanguage( source.GetId() );
    }

    public void OnClosePressed()
    {
        if (!isReady)
            return;

        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        StartCoroutine(CloseSequence());
    }
}
