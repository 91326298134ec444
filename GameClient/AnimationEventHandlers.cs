/*
 * Relays animation events raised on this GameObject to three static events, passing the GameObject
 * along so a single subscriber can serve every animated object.
 */
using UnityEngine;
using System;

public class AnimationEventHandlers : MonoBehaviour
{
    public static event Action<GameObject, AnimationEvent> OnAnimationEvent;
    public static event Action<GameObject, AnimationEvent> OnAnimationStarted;
    public static event Action<GameObject, AnimationEvent> OnAnimationCompleted;

    /// <summary>
    /// An animation clip calls these public methods by name; each one does nothing when no one is
    /// subscribed.
    /// </summary>
    public void AnimationStartedHandler(AnimationEvent val)
    {
        if (OnAnimationStarted != null)
            OnAnimationStarted(this.gameObject, val);
    }

    public void AnimationCompletedHandler(AnimationEvent val)
    {
        if (OnAnimationCompleted != null)
            OnAnimationCompleted(this.gameObject, val);
    }

    public void AnimationEventHandler(AnimationEvent val)
    {
        if (OnAnimationEvent != null)
            OnAnimationEvent(this.gameObject, val);
    }
}
