/*
 * Runs a confirmation dialog for destroying a character, showing its name, level, icon and destroy
 * value, and on confirm asks Account to destroy it. Show stores the character and completion
 * handler in statics that Awake reads, and it is ignored while a dialog is already open. The
 * dialog slides in through OpenSequence and accepts taps only once that finishes. It closes
 * through CloseSequence, either when Account raises CharacterDestroyed or when the player cancels.
 */
#region USING STATEMENTS

using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using TorlaNex.MightAndMayhem.Client.Data;

#endregion USING STATEMENTS

public class ModalDestroyCharacter : UI_Menu 
{
    #region PUBLIC VARIABLE DECLARATIONS

    #region INSPECTOR VARS

    public GameObject Background;
    public GameObject Content;

    public LocalizedText CharacterName;
    public LocalizedText CharacterLevel;

    public LocalizedText DestroyValue;
    public LocalizedText DestroyButtonValue;

    public RawImage CharacterIcon;

    public static ModalDestroyCharacter ActiveInstance;

    #endregion INSPECTOR VARS

    #region EVENTS

    #endregion EVENTS

    #endregion PUBLIC VARIABLE DECLARATIONS

    #region PRIVATE VARIBALE DECLARATIONS

    private static Action cachedCompletionCallback;

    private static CharacterData CurrentCharacter;

    /// <summary>
    /// Gates every tap handler. It is false during the open and close animations.
    /// </summary>
    private bool isReady;

    #endregion PRIVATE VARIABLE DECLARATIONS

    #region PUBLIC STATIC METHODS

    public static void Show(CharacterData characterData, Action completionHandler = null)
    {
        if (ActiveInstance != null)
            return;

        CurrentCharacter = characterData;
        cachedCompletionCallback = completionHandler;

        UI_Menu.Display("ModalDestroyCharacter", false);
    }

    public static void Hide()
    {
        if (ActiveInstance == null)
            return;

        ActiveInstance.Close();
    }

    #endregion PUBLIC STATIC METHODS

    #region UNITY CLASS METHODS

    protected override void Awake()
    {
        base.Awake();

        ActiveInstance = this;

        // These checks only log; Awake carries on either way.
        if (CurrentCharacter == null)
            Debug.LogError("ModalDestroyCharacter.Init: Character is null.");

        if (GameMetadata.Characters.ContainsKey(CurrentCharacter.CharacterId) == false)
            Debug.LogError("ModalDestroyCharacter.Init: Invalid Character");

        if (Account.HasCharacter(CurrentCharacter.CharacterGuid) == false)
            Debug.LogError("ModalDestroyCharacter.Init: Account does not contain Character");

        // Removed again in OnDestroy.
        Account.CharacterDestroyed += OnCharacterDestroyed;

        DisplayUtils.SetUIObjectOpacity(Background, 0);
        // Starts the content two screen heights above its place and the background transparent,
        // ready for OpenSequence.
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        var characterGameData = GameMetadata.Characters[CurrentCharacter.CharacterId];
        CharacterName.SetText(CurrentCharacter.GetName() + "?", StringContainers.Local);
        CharacterLevel.SetText(CurrentCharacter.Level.ToString(), StringContainers.Local);

        // The destroy value for the character's level, prefixed with "+", shown both in the body
        // and on the button.
        DestroyValue.SetText("+" + characterGameData.GetDestroyValue(CurrentCharacter.Level).ToString(), StringContainers.Local);
        DestroyButtonValue.SetText("+" + characterGameData.GetDestroyValue(CurrentCharacter.Level).ToString(), StringContainers.Local);

        DisplayUtils.SetCharacterIcon(CurrentCharacter.CharacterId, CurrentCharacter.Evolution, CharacterIcon);

        StartCoroutine(OpenSequence());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Account.CharacterDestroyed -= OnCharacterDestroyed;
    }

    #endregion UNITY CLASS METHODS

    #region PRIVATE CLASS METHODS

    IEnumerator OpenSequence()
    {
        isReady = false;

        // The background fades to half opacity over 0.25s. The content starts sliding in after
        // 0.2s and takes 0.3s, so taps open about 0.5s after Awake.
        LeanTween.alpha(Background.gameObject, .5f, .25f);

        yield return new WaitForSeconds(.2f);

        LeanTween.moveLocal(Content, Vector3.zero, .3f).setEase(LeanTweenType.easeOutQuad);

        yield return new WaitForSeconds(.3f);

        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        isReady = false;

        // Slides the content two screen heights downward, starts fading the background at 0.2s,
        // and calls Close after about 0.5s.
        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), .3f).setEase(LeanTweenType.easeInQuad);

        yield return new WaitForSeconds(.2f);

        LeanTween.alpha(Background.gameObject, 0, .25f);

        yield return new WaitForSeconds(.3f);

        Close();
    }

    private void OnCharacterDestroyed(Guid characterGuid)
    {
        // The completion handler runs only on a destroy event, never on cancel. The Guid passed in
        // is not compared with the shown character.
        if (cachedCompletionCallback != null)
            cachedCompletionCallback();

        StartCoroutine(CloseSequence());
    }

    #endregion PRIVATE CLASS METHODS

    #region PUBLIC CLASS METHODS

    public void OnDestroyTapped()
    {
        if (isReady == false)
            return;

        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        // The dialog stays open until Account raises CharacterDestroyed.
        Account.DestroyCharacter(CurrentCharacter.CharacterGuid);   
    }

    public void OnCloseTapped()
    {
        if (isReady == false)
            return;

        // Cleared here so a second tap cannot start CloseSequence again.
        isReady = false;

        StartCoroutine(CloseSequence());
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
    }
    
    #endregion PUBLIC CLASS METHODS
}
