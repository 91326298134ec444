/*
 * Tweens the Source character's world object back to its recorded starting position over Duration
 * seconds.
 */
using UnityEngine;

public class CA_MoveToDefaultPosition : CA_BaseAction {

    public float Duration = 1.0f;

    public override void OnLoad() {
        base.OnLoad();

        // Without a Source, ActionType is also left unset.
        if( Source == null ) { return; }

        ActionType = CineModAction.MoveToDefaultPosition;
    }

    public override void OnActivate() {
        base.OnActivate();

        if( Source == null ) { return; }

        LeanTween.moveLocal( Source.GetWorldObject(), Source.StartingPosition, Duration );
    }

}
