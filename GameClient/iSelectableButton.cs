/*
 * Marks a button as selected by fading a highlight object in or out. The highlight is the assigned
 * ColorTweenTarget or, failing that, a child named Border that is searched for at start and again
 * on SetSelected.
 */
using UnityEngine;

public class iSelectableButton : iButton
{
    public GameObject ColorTweenTarget;
    
    public override void OnStart()
    {
        base.OnStart();
        
        _CLASS = iManager.iCLASS.iSelectableButton;
        
        if (ColorTweenTarget == null)
        {
            // Try to guess the border child element
            foreach (Transform child in gameObject.GetComponentsInChildren<Transform>())
            {
                // The loop keeps going after a match, so the last child named Border in the
                // hierarchy wins.
                if (child.name == "Border")
                    ColorTweenTarget = child.gameObject;
            }
        }
    }

    public virtual void SetSelected(bool isSelected)
    {
        // Something screwy...
        if (ColorTweenTarget == null)
        {
            // double-check
            foreach (Transform child in gameObject.GetComponentsInChildren<Transform>())
            {
                if (child.name == "Border")
                    ColorTweenTarget = child.gameObject;
            }
            
            // With no Border child anywhere, the call does nothing.
            if (ColorTweenTarget == null)
                return;
        }
        
        // Animate the tween
        if (isSelected)
            TweenAlpha.Begin(ColorTweenTarget, 0.1f, 1f);
        else
            TweenAlpha.Begin(ColorTweenTarget, 0.1f, 0f);
    }
}
