using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Launches projectiles from every sub-target toward the source, the source's living team, and
/// optionally living enemies.
/// </summary>
public class CA_TargetLaunchProjectile : CA_BaseAction {

    public bool UseSourceTeam = false;
    public bool UseEnemyTeam = false;

    public GameObject ProjectilePrefab;

    public string SourceBoneName;
    public List<Transform> SourceBones = new List<Transform>( );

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

    public override void OnLoad() {
        base.OnLoad();

        ActionType = CineModAction.TargetLaunchProjectile;
    }

    public override void OnActivate() {
        base.OnActivate();

        if( Source == null ) {
            return;
        }

        //Get the Source bone for this Source
        SourceBones.Clear( );

        // Here the sub-targets are the shooters, and SubTargets must be non-null because there is
        // no check.
        foreach( CharacterManager SourceChar in SubTargets ) {

            bool Found = false;
            foreach( Transform T in SourceChar.GetWorldObject().GetComponentsInChildren<Transform>() ) {
                if( T.name == SourceBoneName ) {
                    SourceBones.Add( T );
                    Found = true;
                    break;
                }
            }

            if( !Found ) {
                //But if we don't find a bone on the character, just shoot straight from the character
                SourceBones.Add( SourceChar.GetWorldObject().transform );
            }
        }

        //Get the list of characters on the source team
        List<CharacterManager> TargetCharacters = new List<CharacterManager>( );

        if( UseSourceTeam ) {
            foreach( CharacterManager C in BattleManager.Instance.CharacterManagers ) {

                // With UseSourceTeam, the source is included only if it is alive.
                if( C.TeamId == Source.TeamId && !C.CachedCharacter.IsDead ) {
                    TargetCharacters.Add( C );
                }
            }
        } else {
            //Use the source we've already determined has had a projectile cast from it
            TargetCharacters.Add( Source );
        }

        //Also add characters on the enemy team if desired 
        if( UseEnemyTeam ) {
            foreach( CharacterManager C in BattleManager.Instance.CharacterManagers ) {

                if( C.TeamId != Source.TeamId && !C.CachedCharacter.IsDead ) {
                    // With UseEnemyTeam, living enemies are added on top of either source-team
                    // choice.
                    TargetCharacters.Add( C );
                }
            }
        }

        //create a list of subtargets and their targets for projectiles 
        List<Vector3> LTargetPositions = new List<Vector3>( );
        List<GameObject> LProjectiles = new List<GameObject>();

        //Set target locations
        if( UseTarget ) {
            foreach( CharacterManager C in TargetCharacters ) {

                bool Found = false;
                foreach( Transform T in C.GetWorldObject().GetComponentsInChildren<Transform>() ) {
                    if( T.name == TargetBoneName ) {
                        LTargetPositions.Add( T.position );
                        Found = true;
                        break;
                    }
                }
                if( !Found ) {
                    //But if we don't find a bone on the character, just target the character directly
                    LTargetPositions.Add( C.GetWorldObject().transform.position );
                }
            }
        } else if( RandomPos ) {
            LTargetPositions.Add( new Vector3(
                Random.Range( Min.x, Max.x ),
                Random.Range( Min.y, Max.y ),
                Random.Range( Min.z, Max.z ) )
            );
        } else {
            LTargetPositions.Add( TargetPosition );
        }

        //Create projectile fx for each Source bone
        for( int A = 0; A < SourceBones.Count; A++ ) {
            LProjectiles.Add( CreateProjectile( SourceBones[A] ) );
        }


        //face target
        if( FaceTarget && LTargetPositions != null && LTargetPositions.Count > 0 && LProjectiles != null && LProjectiles.Count > 0 ) {
            // Only the first projectile is turned toward the first target.
            LProjectiles [0].transform.LookAt( LTargetPositions [0] );
        }

        //apply projectile movement (Lerp or Arc)
        if( Arc ) {
            Vector3 [] EndArray;
            Vector3 Height = Vector3.zero;
            if( RandomArc ) {
                Height = new Vector3(
                    Random.Range( MinArc.x, MaxArc.x ),
                    Random.Range( MinArc.y, MaxArc.y ),
                    Random.Range( MinArc.z, MaxArc.z ) );
            } else {
                Height = ArcVector;
            }

            int index = 0;

            //Do this for each TARGET
            foreach( Vector3 V in LTargetPositions ) {
                
                //And do it for each SOURCE BONE for each target
                foreach(Transform STran in SourceBones) {
                    // A skipped bone does not advance index, so later projectiles shift to earlier
                    // source bones.
                    if( STran == null ) { continue; }
                    if( index >= LProjectiles.Count ) { LProjectiles.Add( CreateProjectile( STran ) ); }

                    EndArray = ArcToPoint.GetVectorArray( STran.position, V, Height, MoveTime );
                    LeanTween.moveSpline( LProjectiles[index], EndArray, MoveTime ).setEase( LeanTweenType.linear ).setOrientToPath( true );
                    index++;
                }
            }
        } else {
            int index = 0;
            foreach( Vector3 V in LTargetPositions ) {
                // One projectile per target position here; extra projectiles reuse the shooters
                // in turn.
                if( index >= LProjectiles.Count ) { LProjectiles.Add( CreateProjectile( SourceBones[index % SourceBones.Count] ) ); }
                LeanTween.moveLocal( LProjectiles[index], V, MoveTime ).setEase( LeanTweenType.linear );
                index++;
            }
        }

        //Activate all projectiles
        foreach( GameObject P in LProjectiles ) {
            P.SetActive( true );
        }
    }

    private GameObject CreateProjectile( Transform Bone ) {
        GameObject Proj = BattleManager.LoadFX(ProjectilePrefab, Source.GetWorldObject(), Bone, string.Empty, true );
        Proj.SetActive( false );
        BattleSceneLoader.AddChild( Proj.transform, BattleSceneLoader.BattleObjectTypes.Effects );
        return Proj;
    }

    /// <summary>
    /// Step length is the delay plus the flight time, for example 0.5 + 1.2 = 1.7 seconds.
    /// </summary>
    public override float GetDerivedValue() {
        return ActivationDelay + MoveTime;
    }
}
