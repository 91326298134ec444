/*
 * Rotates only the first sub-target back to its starting rotation over Duration seconds.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class CA_RotateTargetBackToDefault : CA_BaseAction {

    public float Duration = 1.0f;

    public override void OnLoad() {
        base.OnLoad();

        ActionType = CineModAction.RotateTargetBackToDefault;
    }

    public override void OnActivate() {
        base.OnActivate();

        if( SubTargets == null ) {
            return;
        }

        if( SubTargets.Count <= 0 ) {
            return;
        }

        if( SubTargets [0] == null ) {
            return;
        }

        // The target keeps its facing when it is dead or has any of these four status effects.
        // CA_TargetFaceAttacker skips the same four, so a target that was not turned toward an
        // attacker is not turned back either.
        if( SubTargets [0].CachedCharacter.IsDead
            || SubTargets[0].HasStatusEffect( EffectTypes.GotCounteredAboveHealth, 0 )
            || SubTargets[0].HasStatusEffect( EffectTypes.Impervious, 0 )
            || SubTargets[0].HasStatusEffect( EffectTypes.BolsterShieldBash, 0 )
            || SubTargets[0].HasStatusEffect( EffectTypes.BolsterShieldHijack, 0 ) ) {
            return;
        }


        LeanTween.rotateLocal( SubTargets[0].GetWorldObject(), SubTargets [0].StartingRotation, Duration );
    }
}
