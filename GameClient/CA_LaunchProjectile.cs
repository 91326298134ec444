/*
 * Launches projectile effects as part of a cinematic action. OnLoad resolves the bone the
 * projectiles start from. OnActivate picks the target positions and spawns one hidden projectile
 * per position. It then turns the first projectile toward its target if asked, and tweens each
 * projectile in a straight line or along an arc over MoveTime before showing them all.
 * GetDerivedValue reports the action's length as its activation delay plus the flight time.
 */
using UnityEngine;

public class CA_LaunchProjectile : CA_BaseAction {

    public GameObject ProjectilePrefab;

    public string SourceBoneName;
    public Transform SourceBone;

    public string TargetBoneName;
    public Transform TargetBone;

    public Vector3 TargetPosition;

    public bool RandomPos;
    public Vector3 Min;
    public Vector3 Max;

    public float MoveTime;

    public bool FaceTarget;
    public bool UseTarget;
    public bool Arc;
    public Vector3 ArcVector;
    public bool RandomArc;
    public Vector3 MinArc;
    public Vector3 MaxArc;

    public Vector3 StartOffset;
    public Vector3 TargetOffset;

    public override void OnLoad() {
        base.OnLoad();

        ActionType = CineModAction.LaunchProjectile;

        // A bone is searched for only when a Source exists, no bone was assigned and a name is
        // given; every other case starts projectiles from this action's own transform.
        if( Source != null && SourceBone == null && SourceBoneName != string.Empty ) {
            foreach( Transform T in Source.GetWorldObject().GetComponentsInChildren<Transform>() ) {
                if( T.name == SourceBoneName ) {
                    SourceBone = T;
                    // The first child with a matching name wins, and if none matches SourceBone
                    // falls back to this action's transform.
                    break;
                }
            }
            if( SourceBone == null ) {
                SourceBone = transform;
            }
        } else {
            SourceBone = transform;
        }
    }

    public override void OnActivate() {
        base.OnActivate();

        //create a list of subtargets and their targets for projectiles 
        System.Collections.Generic.List<CharacterManager> LTargets = new System.Collections.Generic.List<CharacterManager>();
        System.Collections.Generic.List<GameObject> LProjectiles = new System.Collections.Generic.List<GameObject>();
        System.Collections.Generic.List<Vector3> LTargetPositions = new System.Collections.Generic.List<Vector3>();

        //Add sub-targets
        if( SubTargets != null ) {
            foreach( CharacterManager M in SubTargets ) {
                // A character listed twice in SubTargets is kept once, so it gets only one
                // projectile.
                if( !LTargets.Contains( M ) ) {
                    LTargets.Add( M );
                }
            }
        }

        //Set target locations
        if( UseTarget ) {
            // Each distinct sub-target adds one position at its first transform named
            // TargetBoneName. A sub-target without such a bone adds no position and therefore gets
            // no projectile. TargetBone ends up as the last bone matched.
            foreach( CharacterManager C in LTargets ) {
                foreach( Transform T in C.GetWorldObject().GetComponentsInChildren<Transform>() ) {
                    if( T.name == TargetBoneName ) {
                        LTargetPositions.Add( T.position + TargetOffset );
                        TargetBone = T;
                        break;
                    }
                }
            }
        } else if( RandomPos ) {
            // RandomPos and the fixed TargetPosition each yield exactly one target, so only one
            // projectile flies in those modes. Each axis is drawn separately between Min and Max.
            LTargetPositions.Add( new Vector3(
                Random.Range( Min.x, Max.x ),
                Random.Range( Min.y, Max.y ),
                Random.Range( Min.z, Max.z ) ) + TargetOffset
            );
        } else {
            LTargetPositions.Add( TargetPosition + TargetOffset);
        }

        //create projectile fx
        for( int A = 0; A < LTargetPositions.Count; A++ ) {
            // Projectiles spawn at SourceBone when a Source exists and otherwise at the last
            // matched TargetBone. They stay inactive until every tween has been set up.
            GameObject Proj = BattleManager.LoadFXNew( ProjectilePrefab, Source != null ? SourceBone : TargetBone,StartOffset );
            Proj.SetActive( false );
            LProjectiles.Add( Proj );
        }


        //face target
        if( FaceTarget && LTargetPositions != null && LTargetPositions.Count > 0 && LProjectiles != null && LProjectiles.Count > 0 ) {
            // Only the first projectile is turned here.
            LProjectiles [0].transform.LookAt( LTargetPositions [0] );
        }

        //apply projectile movement (Lerp or Arc)
        if( Arc ) {
            Vector3 [] EndArray;
            Vector3 Height = Vector3.zero;
            // One arc offset is chosen per activation and shared by every projectile.
            if( RandomArc ) {
                Height = new Vector3(
                    Random.Range( MinArc.x, MaxArc.x ),
                    Random.Range( MinArc.y, MaxArc.y ),
                    Random.Range( MinArc.z, MaxArc.z ) );
            } else {
                Height = ArcVector;
            }

            int index = 0;
            foreach( Vector3 V in LTargetPositions ) {
                // Every arc starts at SourceBone's current position. The index pairs each target
                // position with the projectile created for it, in the same order.
                EndArray = ArcToPoint.GetVectorArray( SourceBone.position, V, Height, MoveTime );
                LeanTween.moveSpline( LProjectiles [index], EndArray, MoveTime ).setEase( LeanTweenType.linear ).setOrientToPath( true );
                index++;
            }
        } else {
            int index = 0;
            foreach( Vector3 V in LTargetPositions ) {
                // moveLocal applies V as a local position relative to the projectile's parent.
                LeanTween.moveLocal( LProjectiles [index], V, MoveTime ).setEase( LeanTweenType.linear );
                index++;
            }
        }

        //Activate all projectiles
        foreach( GameObject P in LProjectiles ) {
            P.SetActive( true );
        }
    }

    public override float GetDerivedValue() {
        // For example, an ActivationDelay of 0.5 and a MoveTime of 1.2 give 1.7.
        return ActivationDelay + MoveTime;
    }

}
