using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;

using UnityEngine;

/// <summary>
/// Rules screen for team battles with a single close button.
/// </summary>
public class ModalAllianceBattleRules : UI_Menu
{
    #region Attributes
    public GameObject Background;
    public GameObject Content;

    private static ModalAllianceBattleRules ActiveInstance = null;
    private bool isReady = false;
    #endregion

    #region Show/Hide Functions
    /// <summary>
    /// Unlike the other modals, a second Show replaces the open one. Destroy is deferred to the end
    /// of the frame, so the new instance's Awake sets ActiveInstance first.
    /// </summary>
    public static void Show()
    {
        // If we already have one destroy it so that we recreate it
        if (ActiveInstance != null)
        {
            Destroy(ActiveInstance.gameObject);
        }

        UI_Menu.Display("ModalAllianceBattleRules");
    }

    public static void Hide()
    {
        // Make sure we have an instance visible
        if (ActiveInstance == null)
            return;

        ActiveInstance.Close();
    }
    #endregion

    #region Initialization
    protected override void Awake()
    {
        // Perform initialization operations
        base.Awake();

        // Store singleton instance for external reference
        ActiveInstance = this;
        
        // Hide the background and kick offscreen
        DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        // Begin the opening sequence
        StartCoroutine(OpenSequence());
    }

    /// <summary>
    /// Fades the background to 0.75. Close is accepted after about 0.5s.
    /// </summary>
    private IEnumerator OpenSequence()
    {
        isReady = false;
        LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveLocal(Content, Vector3.zero, 0.3f)
            .setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(0.3f);
        isReady = true;
    }
    /// <summary>
    /// Slides the content off the top, then fades the background, mirroring OpenSequence.
    /// </summary>
    private IEnumerator CloseSequence()
    {
        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f)
            .setEase(LeanTweenType.easeInQuad);
        yield return new WaitForSeconds(0.2f);
        LeanTween.alpha(Background.gameObject, 0.0f, 0.25f);
        yield return new WaitForSeconds(0.3f);
        Close();
    }
    #endregion

    #region Button Functions
    public void OnCloseTapped()
    {
        if (!isReady)
            return;

        // Perform our feedback operations
        SoundManager.ExecuteSoundEvent("CloseClick");

        // Close our modal
        StartCoroutine(CloseSequence());
    }
    #endregion
}
