/*
 * Tweens the Source character's local rotation back to its starting rotation over Duration
 * seconds, doing nothing when there is no Source or the character is dead.
 */
using UnityEngine;

public class CA_RotateBackToDefault : CA_BaseAction {

    public float Duration = 1.0f;

    public override void OnLoad() {
        base.OnLoad();

        ActionType = CineModAction.RotateBackToDefault;
    }

    public override void OnActivate() {
        base.OnActivate();

        if( Source == null ) {
            return;
        }

        if( Source.CachedCharacter.IsDead ) {
            return;
        }

        LeanTween.rotateLocal( Source.GetWorldObject(), Source.StartingRotation, Duration );
    }
}
