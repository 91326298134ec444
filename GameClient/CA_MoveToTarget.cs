/*
 * Moves the Source character to a fixed TargetPos or, with MoveToCharacter, to a point near the
 * first sub-target, tweening its local position over Duration.
 */
using UnityEngine;

public class CA_MoveToTarget : CA_BaseAction {

    public bool MoveToCharacter;
    public Vector3 TargetPos;
    public float OffsetDistance;
    public float Duration = 1.0f;

    public override void OnLoad() {
        base.OnLoad();

        ActionType = CineModAction.MoveToTarget;
    }

    public override void OnActivate() {
        base.OnActivate();

        if( Source == null ) { return; }


        if( MoveToCharacter ) {

            if( SubTargets != null && SubTargets.Count > 0 ) {
                // Dir points from the sub-target toward the Source, so the end point lies
                // OffsetDistance from the target on the Source's side. For example, a Source at
                // (0,0,10), a target at the origin and an offset of 2 give (0,0,2).
                Vector3 Dir = Source.GetWorldObject().transform.position - SubTargets[0].GetWorldObject().transform.position;
                Dir.Normalize();
                TargetPos = SubTargets[0].GetWorldObject().transform.position + (Dir * OffsetDistance);
            } else {
                // With no sub-targets the move still runs, to whatever TargetPos already holds.
                Debug.Log( "No subtargets" );
            }
        }

        LeanTween.moveLocal( Source.GetWorldObject(), TargetPos, Duration );
    }
}
