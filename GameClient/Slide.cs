/*
 * Holds the inspector-editable content and layout of one tutorial slide as a component with no
 * behaviour of its own. Slides chain through NextSlide, and each names the event that starts it
 * and the function called when it completes.
 */
using UnityEngine;
using System;

[Serializable]
public class Slide : MonoBehaviour
{
    public TutorialEvent StartingEvent;
    public TutorialCompleteFunction CalledOnComplete;
    public Slide NextSlide;
    public SlideDirection SlideInDirection;
    public SlideDirection SlideOutDirection;
    [HideInInspector]
    public Alignment Align;
    public string TitleText;
    public string DisplayText;
    public string ButtonText;
    public bool ShowCharacter = false;
    public float Delay = 0.0f;
    public bool PauseGame = false;
    [HideInInspector]
    public Anchor AnchorPoint;
    [HideInInspector]
    public Vector2 Size;
    [HideInInspector]
    public Vector2 PositionOffset;
    [HideInInspector]
    [SerializeField]
    public string _menuName;
    [HideInInspector]
    [SerializeField]
    public string _targetButton;
}
