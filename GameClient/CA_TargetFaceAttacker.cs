/*
 * Turns each sub-target to face the Source character. It uses the target's focus controller when
 * one exists and otherwise a linear iTween rotation over Duration seconds.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class CA_TargetFaceAttacker : CA_BaseAction {

    public float Duration;

    public override void OnLoad() {
        base.OnLoad();

        ActionType = CineModAction.TargetFaceAttacker;
    }

    public override void OnActivate() {
        base.OnActivate();

        if( Source == null ) {
            return;
        }

        if( SubTargets == null ) {
            return;
        }

        if( SubTargets.Count <= 0 ) {
            return;
        }
        foreach( CharacterManager Target in SubTargets ) {

            // Targets with any of these status effects keep their current facing and are skipped.
            if( Target.HasStatusEffect( EffectTypes.GotCounteredAboveHealth, 0 )
                || Target.HasStatusEffect( EffectTypes.Impervious, 0 )
                || Target.HasStatusEffect( EffectTypes.BolsterShieldBash, 0 )
                || Target.HasStatusEffect( EffectTypes.BolsterShieldHijack, 0 ) ) {

                continue;
            }


            GameObject TargetObject = Target.GetWorldObject();

            // A sub-target without a world object ends the whole loop, so sub-targets later in the
            // list are not turned either.
            if( TargetObject == null ) {
                return;
            }

            // The controller is searched for on the target object and its children. The iTween
            // fallback aims at the Source's position as it is at activation time.
            CharacterFocusController TargetFocus = TargetObject.transform.GetComponentInChildren<CharacterFocusController>();

            if( TargetFocus != null ) {
                TargetFocus.FocusOnCharacter( Source );
            } else {
                iTween.LookTo( TargetObject, iTween.Hash( "looktarget", Source.GetWorldObject().transform.position, "time", Duration, "easetype", iTween.EaseType.linear ) );
            }
        }
    }
}
