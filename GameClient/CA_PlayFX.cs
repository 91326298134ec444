/*
 * With probability Chance, spawns a visual effect at a bone of the Source character and can aim it
 * at the first sub-target. OnLoad resolves the bone by name, and OnActivate does nothing when no
 * prefab is set. Each spawned effect carries a DestroyOnUnload component, initialised with the
 * Source, and a DestroyOnRevive component.
 */
using UnityEngine;

public class CA_PlayFX : CA_BaseAction {

    public GameObject TargetPrefab;

    public string TargetBoneName;
    public Transform TargetBone;

    public bool Parented;
    public Vector3 Offset;

    public bool PointAtTarget;
    public float Chance = 1.0f;

    public override void OnLoad() {
        base.OnLoad();

        ActionType = CineModAction.PlayFX;

        // There is no break, so the last transform with a matching name wins. With no match,
        // TargetBone stays null.
        if( TargetBone == null && TargetBoneName != string.Empty && Source != null ) {
            foreach( Transform T in Source.GetWorldObject().GetComponentsInChildren<Transform>() ) {
                if( T.name == TargetBoneName ) {
                    TargetBone = T;
                }
            }
        }
    }

    public override void OnActivate() {
        base.OnActivate();

        if( TargetPrefab == null ) { return; }

        PlayFX();

    }

    /// <summary>
    /// Creates the FX object and makes sure it goes away at the end of the battle
    /// </summary>
    private void PlayFX() {

        float RandomValue = MathUtils.GetRandomFloat( 0.0f, 1.0f );

        // The effect is created only when the roll is strictly below Chance; otherwise nothing
        // happens for this activation.
        if( RandomValue < Chance ) {

            GameObject VisualObject = BattleManager.LoadFXNew( TargetPrefab, TargetBone, Offset, Parented );

            if (PointAtTarget && SubTargets != null && SubTargets.Count > 0 && SubTargets[0] != null) {
                GameObject targetObj = SubTargets [0].GetWorldObject();
                if( targetObj != null ) {
                    Debug.LogFormat( "Pointing Effect [{0}] at Target [{1}]", TargetPrefab, SubTargets [0].CachedCharacter.GetName() );

                    VisualObject.transform.LookAt( targetObj.transform.position );
                    // The particle systems restarted here belong to the target's world object, not
                    // to the new effect.
                    foreach( ParticleSystem PS in targetObj.GetComponentsInChildren<ParticleSystem>() ) {
                        PS.Stop();
                        PS.Play();
                    }
                }
            }

            // Components already present on the spawned object are reused rather than added a
            // second time.
            DestroyOnUnload L = VisualObject.GetComponent<DestroyOnUnload>();
            if( L == null ) {
                L = VisualObject.AddComponent<DestroyOnUnload>();
            }

            if( L != null ) {
                L.Init( Source );
            }

            DestroyOnRevive R = VisualObject.GetComponent<DestroyOnRevive>();
            if( R == null ) {
                R = VisualObject.AddComponent<DestroyOnRevive>();
            }
        }
    }
}
