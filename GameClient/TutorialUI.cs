/*
 * Shows one tutorial slide as a popup and runs its entrance and exit animations. The static
 * ShowTutorial copies the slide's text into static fields and opens one of three layouts; Init
 * then parks the character off screen and starts Init_Sequence, which fills the labels, finds the
 * menu underneath, disables every other BoxCollider and starts the entrance. The entrance chains
 * through iTween oncomplete callbacks: SlideInCharacter, then TweenWordBubble, then
 * ShakeWordBubble, then BecomeActive, which turns on the OK button. The static CloseTutorial
 * reaches the open popup through the static instance. Each exit animation ends in _closeTutorial,
 * which moves on to the next slide or restores the colliders, then removes this UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TutorialUI : iManager {
    public iButton Button;
    public static bool isShaking = false;
    /// <summary>
    /// Set only by the SirKnight and RoboKnight special cases in Init_Sequence; an OFF press shakes
    /// it again when it is non-null.
    /// </summary>
    GameObject TargetCharacter;
    public UILabel ButtonLabel;
    public UISlicedSprite ButtonSprite;
    public UISlicedSprite WordBubble;
    public UILabel TitleLabel;
    public UILabel DisplayLabel;
    public UISprite QuestBotImage;
    public UISprite QuestBotEyesImage;
    public float fadeTime = 0.2f;
    /// <summary>
    /// Indexed by the numeric value of the slide's AnchorPoint when no character is shown; an
    /// out-of-range value leaves the word bubble where it is.
    /// </summary>
    public List<UIAnchor> Anchors = new List<UIAnchor>();
    [HideInInspector]
    public List<BoxCollider> boxColliders = new List<BoxCollider>();
    /// <summary>
    /// Another active UI whose name contains the slide's menu name; if none is found, collider
    /// disabling and OK-button setup are skipped, but the animations still run.
    /// </summary>
    private iManager BackgroundGUI;
    /// <summary>
    /// Assigned in Init_Sequence; until then CloseTutorial returns without doing anything.
    /// </summary>
    public static TutorialUI instance = null;
    /// <summary>
    /// The collider left for the player to press; set by DisableButtons, by the static overload or
    /// by the character special cases, whichever runs last.
    /// </summary>
    public static BoxCollider TargetBoxCollider = null;

    //Content of tutorial
    public static string DisplayText;
    /// <summary>
    /// Together with DisplayText, filled by ShowTutorial before the UI is displayed and read back
    /// in Init_Sequence, so they must be set before Init runs.
    /// </summary>
    public static string TitleText;
    public static string ButtonText;
    /// <summary>
    /// True when the slide names any target other than "None"; it hides the OK button and keeps
    /// BecomeActive from enabling its collider.
    /// </summary>
    private bool hasTargetButton = false;
    /// <summary>
    /// The character's resting local position, captured in Init before it is moved off screen; the
    /// slide-in tween returns to it and the slide-out targets are offset from it.
    /// </summary>
    private Vector3 stayPosition;
    public GameObject buttonPosition;
    public GameObject QuestBot;
    /// <summary>
    /// Captured from the button's local position in Init, only when the character is shown;
    /// TurnOffButton moves the button back to it.
    /// </summary>
    public Vector3 buttonPositionOffscreen;

    /// <summary>
    /// Puts the character just off the edge it will enter from. Example: a horizontal entry on the
    /// LEFT with an image x scale of 200 puts it at x = -200; on the RIGHT it goes to
    /// stayPosition.x + 200; a vertical entry puts it at y = -scale.y.
    /// </summary>
    public override void Init() {
        base.Init();

        Slide currentSlide = TutorialManager.Instance.CurrentSlide;

        if (currentSlide.ShowCharacter) {
            Transform t = QuestBot.transform;
            stayPosition = t.localPosition;
            // Must be read before any tween moves the button, because TurnOffButton restores this
            // exact value.
            buttonPositionOffscreen = Button.transform.localPosition;

            if (currentSlide.SlideInDirection == SlideDirection.EnterHorizontal && currentSlide.Align == Alignment.LEFT) {
                t.localPosition = new Vector3(-QuestBotImage.cachedTransform.localScale.x,t.localPosition.y,t.localPosition.z);
            }

            if (currentSlide.SlideInDirection == SlideDirection.EnterHorizontal && currentSlide.Align == Alignment.RIGHT) {
                t.localPosition = new Vector3(stayPosition.x + QuestBotImage.cachedTransform.localScale.x, t.localPosition.y, t.localPosition.z);
            }

            if (currentSlide.SlideInDirection == SlideDirection.EnterVertical) {
                t.localPosition = new Vector3(t.localPosition.x,-QuestBotImage.cachedTransform.localScale.y,t.localPosition.z);
            }

            if (currentSlide.SlideInDirection == SlideDirection.NONE) {
                t.localPosition = new Vector3(t.localPosition.x,t.localPosition.y,t.localPosition.z);
            }
        }

        // Runs as a coroutine so it can wait for the end of the frame before looking up colliders.
        StartCoroutine(Init_Sequence());
    }

    /// <summary>
    /// Fills the labels, picks the background menu, locks input to the target and then starts
    /// either the character or the word-bubble entrance.
    /// </summary>
    IEnumerator Init_Sequence() {
        DisplayLabel.text = DisplayText;
        TitleLabel.text = TitleText;
        ButtonLabel.text = ButtonText;

        instance = this;
        Slide curSlide = TutorialManager.Instance.CurrentSlide;

        if (curSlide == null) {
            DisplayUtils.LogError("TutorialUI.Init::CurrentSlide is null");
            yield break;
        }

        // The _mID check skips this tutorial UI itself; if several UIs match, the last one
        // enumerated is kept.
        foreach(KeyValuePair<int, iManager> kvp in iManager.ActiveUIs) {
            if (kvp.Value == null) {
                DisplayUtils.LogWarning("TutorialUI.Init::kvp.Value is null");
                continue;
            }
            if (kvp.Value._mID != _mID && kvp.Value.name.Contains(curSlide._menuName)) {
                BackgroundGUI = kvp.Value;
            }
        }

        // Waiting until the end of the frame lets objects created during this frame exist when
        // FindObjectsOfType runs in DisableButtons.
        yield return new WaitForEndOfFrame();

        if (BackgroundGUI) {
            hasTargetButton = curSlide._targetButton == "None" ? false : true;
            // Runs before the character special cases, so for SirKnight or RoboKnight the
            // TargetBoxCollider chosen by name is then replaced with the character's own collider.
            DisableButtons();

            // Special Case
            if (curSlide._targetButton == "SirKnight") {
                // Falls back to the second name when the first is not in the scene; if neither
                // exists, the OK button closes the slide instead.
                GameObject bg = GameObject.Find("c24e1_1(Clone)");
                if (bg == null) {
                    bg = GameObject.Find ("c10e1_1(Clone)");
                }

                if (bg == null) {
                    Debug.LogError("Couldn't Find SirKnight");
                    hasTargetButton = false;
                } else {
                    TargetBoxCollider = bg.GetComponentInChildren<BoxCollider>();
                    TargetBoxCollider.enabled = false;
                    TargetCharacter = bg;
                    // The collider is disabled first, then the character shakes after a 0.5 s
                    // delay for 0.9 s of unscaled time, and OnCompleteShakeButton is called on
                    // this game object when it ends.
                    iTween.ShakeScale(TargetCharacter, iTween.Hash("ignoretimescale", true, "amount", new Vector3(0.2f, 0.2f, 0.0f), "time", 0.9f, "delay", 0.5f, "oncomplete","OnCompleteShakeButton","oncompletetarget",gameObject));
                }
            } else if (curSlide._targetButton == "RoboKnight") {
                Debug.Log("TargetButton = RoboKnight");
                GameObject bg = GameObject.Find("c6e1_1(Clone)");
                if (bg == null) {
                    // Logs the missing character and lets the OK button close the slide instead.
                    Debug.LogError("Couldn't Find RoboKnight");
                    hasTargetButton = false;
                } else {
                    TargetBoxCollider = bg.GetComponentInChildren<BoxCollider>();
                    if (TargetBoxCollider == null) {
                        Debug.LogError("Couldn't Find BoxCollider");
                    }
                    TargetBoxCollider.enabled = false;
                    TargetCharacter = bg;
                    iTween.ShakeScale(TargetCharacter, iTween.Hash("ignoretimescale", true, "amount", new Vector3(0.2f, 0.2f, 0.0f), "time", 0.9f, "delay", 0.5f, "oncomplete", "OnCompleteShakeButton", "oncompletetarget", gameObject));
                }
            }

            if (!curSlide.ShowCharacter) {
                // Example: AnchorPoint value 2 with four anchors parents the bubble to Anchors[2];
                // a value of 4 fails the range check and the bubble is not moved.
                int n = (int)curSlide.AnchorPoint;
                if (n >= 0 && n < Anchors.Count) {
                    Transform t = Anchors[(int)curSlide.AnchorPoint].transform;
                    if (t == null) {
                        DisplayUtils.LogError("TutorialUI.Init::Couldn't find the anchor to parent to");
                        yield break;
                    }
                    // Moves the bubble's parent, so the bubble and its siblings travel together;
                    // its local position is reset to the anchor's origin before the offset is
                    // added, so an offset of (30, -10) ends at (30, -10, 0).
                    Transform toMove = WordBubble.transform.parent;
                    toMove.parent = t;
                    toMove.localPosition = Vector3.zero;
                    // add offset
                    toMove.localPosition += new Vector3(curSlide.PositionOffset.x,curSlide.PositionOffset.y,0);
                }
            }

            // The OK button only appears when there is no target; its collider stays off here and
            // is enabled in BecomeActive after the entrance ends.
            Button.gameObject.SetActive(!hasTargetButton);
            Button.GetComponent<BoxCollider>().enabled = false;
        } else {
            DisplayUtils.LogWarning("TutorialUI.Init::BackgroundGUI NULL");
        }

        // Chosen independently of BackgroundGUI, so the popup animates in even when no background
        // menu was found.
        if (curSlide.ShowCharacter) {
            FadeInQuestBot();
        } else {
            TweenWordBubble();
        }
    }

    /// <summary>
    /// Collects every BoxCollider FindObjectsOfType returns and disables them all except
    /// WordbubbleContainer, which is left as it is, and the one named by the slide's target. A
    /// target whose name contains "Clone" is enabled; any other target is disabled and becomes
    /// TargetBoxCollider to be shaken.
    /// </summary>
    void DisableButtons() {
        Slide currentSlide = TutorialManager.Instance.CurrentSlide;
        if (currentSlide == null) {
            DisplayUtils.LogError("TutorialUI.DisableButtons::CurrentSlide is null");
            return;
        }
        // Cleared so colliders from an earlier slide are not counted twice when _closeTutorial
        // re-enables them.
        boxColliders.Clear();
        BoxCollider[] boxes = FindObjectsOfType(typeof(BoxCollider)) as BoxCollider[];
        foreach (BoxCollider box in boxes) {
            boxColliders.Add(box);
        }
        foreach (BoxCollider box in boxColliders) {
            if (box == null) {
                DisplayUtils.LogWarning("TutorialUI.DisableButtons::BoxCollider is null");
                continue;
            }
            if (box.name == "WordbubbleContainer") {
                continue;
            }

            if (box.name == currentSlide._targetButton) {
                // These four clone names cannot single out one instance, so the TutorialHighlight
                // tag marks the target; every instance, the tagged one included, has its collider
                // disabled.
                if (box.name == "MissionNode(Clone)" || box.name == "StatusEffectIcon(Clone)" || box.name == "Character(Clone)" || box.name == "Boost(Clone)") {
                    if (box.gameObject.CompareTag("TutorialHighlight")) {
                        box.enabled = false;
                        TargetBoxCollider = box;
                        TutorialManager.ShakeButton();
                    }
                    else
                        box.enabled = false;
                } else {
                    //this is to make sure not to turn off collider when menu is still in the process of building
                    if (box.name.Contains("Clone")) {
                        box.enabled = true;
                    } else {
                        box.enabled = false;
                    }
                    // If several colliders share the target name, the last one in the loop becomes
                    // TargetBoxCollider.
                    TargetBoxCollider = box;
                    TutorialManager.ShakeButton();
                }
            } else {
                box.enabled = false;
            }
        }
    }

    /// <summary>
    /// This function is used to turn off all the box colliders and
    /// leave one in exclude enabled for tutorial
    /// </summary>
    /// <param name="excludeButton">The Collider that will be enabled during the Tutorial</param>
    public static void DisableButtons(string excludeButton)
    {
        DisplayUtils.LogWarning("TutorialUI.DisableButtons(string exclude)::Passed all test, disabling buttons...");
        BoxCollider[] boxes = FindObjectsOfType(typeof(BoxCollider)) as BoxCollider[];
        foreach (BoxCollider box in boxes)
        {
            if (box == null) {
                DisplayUtils.LogWarning("TutorialUI.DisableButtons::boxcollider is null");
                continue;
            }
            if (box.transform.name != excludeButton)
            {
                box.enabled = false;
            }
            else
            {
                TargetBoxCollider = box;
            }
        }
    }

    /// <summary>
    /// A null slide is ignored. Character slides aligned LEFT open TutorialUILeft, character slides
    /// with any other alignment open TutorialUIRight, and slides without a character open
    /// TutorialUIBasic.
    /// </summary>
    public static void ShowTutorial(Slide slide){
        if (slide == null) {
            return;
        }
        // CurrentSlide and the static text are set before DisplayUI, because Init reads them while
        // the UI is being shown.
        TutorialManager.Instance.CurrentSlide = slide;
        DisplayText = slide.DisplayText;
        TitleText = slide.TitleText;
        ButtonText = slide.ButtonText;

        if (slide.ShowCharacter) {
            if (slide.Align == Alignment.LEFT) {
                DisplayUI("TutorialUILeft", -7f, false);
            } else {
                DisplayUI("TutorialUIRight", -7f, false);
            }
        } else {
            DisplayUI("TutorialUIBasic", -7f, false);
        }
    }

    /// <summary>
    /// With closeAutomatically the exit animation is skipped and _closeTutorial runs at once;
    /// otherwise the character slide-out or the basic fade runs and ends in _closeTutorial.
    /// </summary>
    public static void CloseTutorial(bool closeAutomatically = false) {

        if (instance == null) {
            return;
        }

        Slide currentSlide = TutorialManager.Instance.CurrentSlide;

        if (currentSlide == null) {
            return;
        }

        SoundManager.ExecuteSoundEvent("TutorialMenuClick");

        if (currentSlide.ShowCharacter) {
            // Hides the labels and the OK button before any exit begins, so they are not seen
            // during the slide-out.
            instance.TurnOffButton();

            if (closeAutomatically) {
                instance._closeTutorial();
            } else {
                instance.SlideOutCharacter();
            }
        } else {
            if (closeAutomatically) {
                instance._closeTutorial();
            } else {
                instance.FadeOutBasic();
            }
        }
    }

    IEnumerator _IEcloseTutorial() {
        yield return new WaitForSeconds(0.0f);
        _closeTutorial();
    }

    /// <summary>
    /// Restores normal time scale if it was slowed, then shows the next slide or, at the end of the
    /// chain, re-enables the colliders collected by DisableButtons. It then sends the completion
    /// message and removes this UI 0.1 s later.
    /// </summary>
    void _closeTutorial() {

        if (instance == null) {
            DisplayUtils.LogWarning("TutorialUI._closeTutorial::instance is null");
            return;
        }

        if (Time.timeScale < 1.0f) {
            Time.timeScale = 1.0f;
            SoundManager.MatchTimeScale(false);
        }

        // Captured before DisplaySlide runs so the callback below gets the slide that is closing
        // even if CurrentSlide changes.
        Slide currentSlide = TutorialManager.Instance.CurrentSlide;


        if (TutorialManager.Instance.CurrentSlide != null && TutorialManager.Instance.CurrentSlide.NextSlide != null) {
            TutorialManager.Instance.DisplaySlide(TutorialManager.Instance.CurrentSlide.NextSlide);
        } else {
            // Only at the end of the chain; a following slide runs its own DisableButtons and
            // collects the colliders again.
            foreach (BoxCollider box in boxColliders) {
                if (box != null) {
                    box.enabled = true;
                }
            }
        }


        Button.GetComponent<BoxCollider>().enabled = false;

        _callback(currentSlide);

        // Passes _mID now; the 0.1 s wait lets the calls above finish before iManager.RemoveUI
        // destroys the popup.
        StartCoroutine(_delayRemove(_mID));
    }

    IEnumerator _delayRemove(int slideID) {
        yield return new WaitForSeconds(0.1f);
        iManager.RemoveUI(slideID);
    }

    /// <summary>
    /// Uses the enum value's name as a method name on the TutorialManager object; with
    /// DontRequireReceiver no error is raised if no method has that name.
    /// </summary>
    void _callback(Slide s) {

        if (s == null) {
            DisplayUtils.LogWarning("TutorialUI._callback::Slide is null");
            return;
        }

        if (s.CalledOnComplete != TutorialCompleteFunction.NONE) {
            TutorialManager.Instance.gameObject.SendMessage(s.CalledOnComplete.ToString(), SendMessageOptions.DontRequireReceiver);
            return;
        }
    }

    /// <summary>
    /// OK turns off its own collider first, so further presses during the exit animation cannot
    /// start a second close. OFF clears isShaking, asks TutorialManager to shake the target, and
    /// shakes any target character harder and shorter (0.3 for 0.4 s).
    /// </summary>
    public override void ButtonPressed(iButton button) {
        switch (button._TYPE) {
            case "OK":
                BoxCollider coll = Button.GetComponent<BoxCollider>();
                if (coll != null) {
                    coll.enabled = false;
                }

                CloseTutorial();
                break;

            case "OFF":
                isShaking = false;
                TutorialManager.ShakeButton();
                if (TargetCharacter != null) {
                    iTween.ShakeScale(TargetCharacter, iTween.Hash("ignoretimescale", true, "amount", new Vector3(0.3f, 0.3f, 0.0f), "time", 0.4f));
                }
                break;

            default:
                break;
        }
    }

    public override void ButtonContextPressed(iButton button) {
        ButtonPressed(button);
    }

    /// <summary>
    /// Hides the bubble and labels first. With no slide-in direction, the character is shown at
    /// once and the bubble comes straight after; otherwise SlideInCharacter tweens it in.
    /// </summary>
    void FadeInQuestBot(){
        if (instance == null) {
            DisplayUtils.LogWarning("instance null");
            return;
        }

        if (TutorialManager.Instance.CurrentSlide == null) {
            DisplayUtils.LogError("TutorialUI.FadeInCastle::CurrentSlide is null");
            return;
        }

        if (WordBubble != null) {
            WordBubble.alpha = 0;
        }

        if (TitleLabel != null) {
            TitleLabel.alpha = 0;
        }

        if (DisplayLabel != null) {
            DisplayLabel.alpha = 0;
        }

        if (TutorialManager.Instance.CurrentSlide.SlideInDirection == SlideDirection.NONE) {
            if (QuestBotImage != null) {
                QuestBotImage.alpha = 1;
            }
            if (QuestBotEyesImage != null) {
                QuestBotEyesImage.alpha = 1;
            }
            TweenWordBubble();
        }
        else {
            SlideInCharacter();
        }
    }

    /// <summary>
    /// Shows the character, then tweens it back to stayPosition in 0.25 s with spring easing;
    /// TweenWordBubble runs when the tween ends.
    /// </summary>
    void SlideInCharacter() {
        if (TutorialManager.Instance.CurrentSlide == null) {
            DisplayUtils.LogError("TutorialUI.SlideInCharacter::CurrentSlide is null");
            return;
        }
        if (!TutorialManager.Instance.CurrentSlide.ShowCharacter) {
            return;
        }
        if (QuestBotImage != null) {
            QuestBotImage.alpha = 1;
        }
        if (QuestBotEyesImage != null) {
            QuestBotEyesImage.alpha = 1;
        }
        Slide curSlide = TutorialManager.Instance.CurrentSlide;
        if (QuestBot != null) {
            if (curSlide.SlideInDirection == SlideDirection.EnterHorizontal) {
                iTween.MoveTo(QuestBot.gameObject, iTween.Hash("position", stayPosition, "time", 0.25f, "islocal", true, "oncomplete", "TweenWordBubble", "oncompletetarget", gameObject, "easetype", iTween.EaseType.spring));
                SoundManager.ExecuteSoundEvent("TutorialMenuWhoosh");
            } else if (curSlide.SlideInDirection == SlideDirection.EnterVertical) {
                iTween.MoveTo(QuestBot.gameObject, iTween.Hash("position", stayPosition, "time", 0.25f, "islocal", true, "oncomplete", "TweenWordBubble", "oncompletetarget", gameObject, "easetype", iTween.EaseType.spring));
                SoundManager.ExecuteSoundEvent("TutorialMenuWhoosh");
            } else if (curSlide.SlideInDirection == SlideDirection.NONE) {
                iTween.MoveTo(QuestBot.gameObject, iTween.Hash("position", stayPosition, "time", 0f, "islocal", true, "oncomplete", "TweenWordBubble", "oncompletetarget", gameObject));
            }
        } else {
            DisplayUtils.LogWarning("TutorialUI.SlideInCharacter::QuestBot is null");
        }
    }

    /// <summary>
    /// The target scale is the bubble's current scale plus the slide's Size; example: (1, 1, 1)
    /// with Size (0.5, 0.2) grows from 0.1 to (1.5, 1.2, 1) in 0.2 s of unscaled time. With no
    /// slide-in direction the bubble just appears and shakes.
    /// </summary>
    void TweenWordBubble() {
        Slide curSlide = TutorialManager.Instance.CurrentSlide;
        if (curSlide == null) {
            DisplayUtils.LogError("TutorialUI.TweenWordBubble::CurrentSlide is null");
            return;
        }
        if (WordBubble == null) {
            DisplayUtils.LogError("TutorialUI.TweenWordBubble::WordBubble is null");
            return;
        }
        if (curSlide.SlideInDirection == SlideDirection.NONE) {
            WordBubble.alpha = 1;
            ShakeWordBubble();
            return;
        }

        // Read before the scale is set to 0.1 below; swapping the order would make the bubble grow
        // only to 0.1 plus Size.
        Vector3 newScale = WordBubble.transform.localScale;
        newScale += new Vector3(curSlide.Size.x, curSlide.Size.y, 0);

        WordBubble.alpha = 1;
        WordBubble.gameObject.transform.localScale = new Vector3(0.1f,0.1f,0.1f);

        if (!curSlide.ShowCharacter) {
            iTween.ScaleTo(WordBubble.gameObject, iTween.Hash("scale", newScale, "time", 0.2f, "ignoretimescale", true, "oncomplete", "ShakeWordBubble", "oncompletetarget", gameObject));
        } else {
            iTween.ScaleTo(WordBubble.gameObject, iTween.Hash("scale", newScale, "time", 0.2f, "ignoretimescale", true,"oncomplete", "ShakeWordBubble", "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// Shakes the bubble by 25 on x and y for 0.15 s of unscaled time, then calls BecomeActive.
    /// </summary>
    void ShakeWordBubble() {
        SoundManager.ExecuteSoundEvent("TutorialMenuPopUp");
        iTween.ShakeScale(WordBubble.gameObject, iTween.Hash("ignoretimescale", true, "amount", new Vector3(25, 25, 0.0f), "time", 0.15f, "oncomplete", "BecomeActive", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// End of the entrance chain. It reveals the labels and moves the OK button to buttonPosition;
    /// its collider is enabled only when there is no target, and it stays off whenever
    /// buttonPosition is null.
    /// </summary>
    void BecomeActive() {
        if (DisplayLabel != null) {
            DisplayLabel.alpha = 1;
        }

        if (TitleLabel != null) {
            TitleLabel.alpha = 1;
        }

        if (buttonPosition != null) {
            Button.transform.position = buttonPosition.transform.position;
            if (!hasTargetButton) {
                BoxCollider coll = Button.GetComponent<BoxCollider>();
                if (coll != null) {
                    coll.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// With no slide-out direction only the bubble shrinks. Otherwise the character moves back off
    /// screen in 0.25 s while TweenOutWordBubble starts at the same time, because iTween.MoveTo
    /// returns immediately.
    /// </summary>
    void SlideOutCharacter() {
        if (TutorialManager.Instance.CurrentSlide == null) {
            Debug.LogError("TutorialUI.SlideOutCharacter::CurrentSlide null");
            return;
        }
        if (!TutorialManager.Instance.CurrentSlide.ShowCharacter) {
            Debug.LogError("TutorialUI.SlideOutCharacter::CurrentSlide null");
            return;
        }

        if (TutorialManager.Instance.CurrentSlide.SlideOutDirection == SlideDirection.NONE) {
            TweenOutWordBubble();
            return;
        }

        if (QuestBotImage != null) {
            QuestBotImage.alpha = 1;
        }
        if (QuestBotEyesImage != null) {
            QuestBotEyesImage.alpha = 1;
        }

        Slide curSlide = TutorialManager.Instance.CurrentSlide;
        if (QuestBot != null) {
            // Mirrors Init: LEFT exits to x = -scale.x, RIGHT to stayPosition.x + scale.x, and a
            // vertical exit goes to y = -scale.y, each calling FadeSlide on this object when the
            // move ends.
            if ((curSlide.SlideOutDirection == SlideDirection.ExitHorizontal) && curSlide.Align == Alignment.LEFT) {
                iTween.MoveTo(QuestBot.gameObject, iTween.Hash("position", new Vector3(-QuestBotImage.cachedTransform.localScale.x, stayPosition.y, stayPosition.z), "time", 0.25f, "islocal", true, "oncomplete", "FadeSlide", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeInBounce));
            }
            if ((curSlide.SlideOutDirection == SlideDirection.ExitHorizontal) && curSlide.Align == Alignment.RIGHT) {
                iTween.MoveTo(QuestBot.gameObject, iTween.Hash("position", new Vector3(stayPosition.x + QuestBotImage.cachedTransform.localScale.x, stayPosition.y, stayPosition.z), "time", 0.25f, "islocal", true, "oncomplete", "FadeSlide", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeInBounce));
            } else if (curSlide.SlideOutDirection == SlideDirection.ExitVertical) {
                iTween.MoveTo(QuestBot.gameObject, iTween.Hash("position", new Vector3(stayPosition.x, -QuestBotImage.cachedTransform.localScale.y, stayPosition.z), "time", 0.25f, "islocal", true, "oncomplete", "FadeSlide", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeInBounce));
            }
        } else {
            DisplayUtils.LogWarning("TutorialUI.SlideOutCharacter::Questbot is null");
        }
        TweenOutWordBubble();
    }

    /// <summary>
    /// Shrinks the bubble to 30% of its scale over fadeTime and then calls TurnOffWordBubble.
    /// Example: scale 1.5 with the default 0.2 ends at 0.45 after 0.2 s, while the alpha fades from
    /// 1 to 0 in 0.1 s.
    /// </summary>
    void TweenOutWordBubble() {
        if (TutorialManager.Instance.CurrentSlide == null) {
            DisplayUtils.LogError("TutorialUI.TweenOutWordBubble::CurrentSlide is null");
            return;
        }
        if (!TutorialManager.Instance.CurrentSlide.ShowCharacter) {
            if (WordBubble != null) {
                iTween.ScaleTo(WordBubble.gameObject,iTween.Hash( "scale", WordBubble.transform.localScale * 0.3f, "time", fadeTime,"oncomplete","TurnOffWordBubble","oncompletetarget",gameObject));
            }
        } else {
            if (WordBubble != null) {
                iTween.ScaleTo(WordBubble.gameObject, iTween.Hash("scale", WordBubble.transform.localScale * 0.3f, "time", fadeTime,"oncomplete","TurnOffWordBubble","oncompletetarget",gameObject));
            }
        }

        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", fadeTime * 0.5f, "onupdatetarget", gameObject, "onupdate", "TweenOnUpdateCallbackFadeOutWordBubble"));

        // The labels are hidden at once rather than faded with the bubble.
        if (DisplayLabel != null) {
            DisplayLabel.alpha = 0;
        }
        if (ButtonLabel != null) {
            ButtonLabel.alpha = 0;
        }
        
    }

    /// <summary>
    /// Moves the labels far off screen and zeroes the button's alpha instead of deactivating them,
    /// so the objects stay alive until the UI is removed.
    /// </summary>
    void TurnOffButton() {
        if (DisplayLabel != null) {
            DisplayLabel.transform.position = new Vector3(-90000,-90000,0);
        }
        if (TitleLabel != null) {
            TitleLabel.transform.position = new Vector3(-90000,-90000,0);
        }
        if (ButtonSprite != null) {
            ButtonSprite.alpha = 0;
        }
        if (ButtonLabel != null) {
            ButtonLabel.alpha = 0;
        }
        if (Button != null) {
            Button.transform.position = buttonPositionOffscreen;
        }
    }

    /// <summary>
    /// End of the character exit path: puts the bubble and labels off screen at zero alpha, then
    /// closes through _closeTutorial.
    /// </summary>
    void TurnOffWordBubble() {
        if (WordBubble != null) {
            WordBubble.alpha = 0;
            WordBubble.transform.position = new Vector3(-90000,-90000,0);
        }
        if (DisplayLabel != null) {
            DisplayLabel.alpha = 0;
            DisplayLabel.transform.position = new Vector3(-90000, -90000, 0);
        }
        if (TitleLabel != null) {
            TitleLabel.alpha = 0;
            TitleLabel.transform.position = new Vector3(-90000, -90000, 0);
        }
        _closeTutorial();
    }

    /// <summary>
    /// Fades from 0 to 1 over fadeTime with easeOutQuad, then calls BecomeActive.
    /// </summary>
    void FadeInBasic() {
        
        if (this.gameObject == null) {
            DisplayUtils.LogError("TutorialUI gameObject == NULL for some reason");
            return;
        }
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 1f, "time", fadeTime, "onupdatetarget", this.gameObject, "onupdate", "TweenOnUpdateCallBackFadeOutCastle","easetype",iTween.EaseType.easeOutQuad,"oncomplete","BecomeActive","oncompletetarget",gameObject));
    }

    /// <summary>
    /// Fades every widget from 1 to 0 over fadeTime, ignoring time scale, then calls
    /// _closeTutorial; this is the exit path for popups without a character.
    /// </summary>
    void FadeOutBasic() {
        if (this.gameObject == null) {
            DisplayUtils.LogError("TutorialUI gameObject == NULL for some reason");
            return;
        }
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0.0f,"ignoretimescale",true, "time", fadeTime, "onupdatetarget", this.gameObject, "onupdate", "TweenOnUpdateCallBack","easetype",iTween.EaseType.easeOutQuad,"oncomplete","_closeTutorial","oncompletetarget",gameObject));
    }

    /// <summary>
    /// Sets the same alpha on every widget each tween frame; null widgets are skipped.
    /// </summary>
    void TweenOnUpdateCallBack(float val) {
        if (WordBubble != null) {
            WordBubble.alpha = val;
        }
        if (TitleLabel != null) {
            TitleLabel.alpha = val;
        }
        if (DisplayLabel != null) {
            DisplayLabel.alpha = val;
        }
        if (QuestBotImage != null) {
            QuestBotImage.alpha = val;
        }
        if (QuestBotEyesImage != null) {
            QuestBotEyesImage.alpha = val;
        }
        if (ButtonLabel != null) {
            ButtonLabel.alpha = val;
        }
        if (ButtonSprite != null) {
            ButtonSprite.alpha = val;
        }
    }

    /// <summary>
    /// Fades only the bubble and the button sprite; the text labels were already set to zero alpha
    /// by TweenOutWordBubble.
    /// </summary>
    void TweenOnUpdateCallbackFadeOutWordBubble(float val) {
        if (WordBubble != null) {
            WordBubble.alpha = val;
        }
        if (ButtonSprite != null) {
            ButtonSprite.alpha = val;
        }
    }
}
