/*
 * Points the Source character's focus controller at the sub-target chosen by TargetIndex.
 */
using UnityEngine;

public class CA_SetFocus : CA_BaseAction {

    public int TargetIndex = -1;

    public override void OnLoad() {
        base.OnLoad();

        ActionType = CineModAction.SetFocus;
    }

    public override void OnActivate() {
        base.OnActivate();

        if( Source == null ) {
            return;
        }

        CharacterFocusController FocusController = Source.GetWorldObject().GetComponent<CharacterFocusController>();

        if( FocusController == null ) {
            return;
        }

        Transform NewTarget = null;

        // An index that is negative or past the end of SubTargets, including the default -1,
        // passes null to SetFocusTarget.
        if( TargetIndex >= 0 && SubTargets != null && SubTargets.Count > TargetIndex ) {
            NewTarget = SubTargets[TargetIndex].GetWorldObject().transform;
        }

        FocusController.SetFocusTarget( NewTarget );
    }
}
