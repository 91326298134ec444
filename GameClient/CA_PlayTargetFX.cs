/*
 * Spawns an effect prefab on every sub-target when activated. The effect is placed at a transform
 * in the target's hierarchy whose name matches TargetBoneName, or at the target's root when none
 * matches. Offset and Parented are passed unchanged to BattleManager.LoadFXNew.
 */
using UnityEngine;

public class CA_PlayTargetFX : CA_BaseAction {
	public GameObject TargetPrefab = null;
	public string TargetBoneName;
	public Transform TargetBone;
	public Vector3 Offset = Vector3.zero;
	public bool Parented = false;

	public CA_PlayTargetFX() : base() {}

	public override void OnLoad()
	{
		base.OnLoad();
		ActionType = CineModAction.PlayTargetFX;
	}

	public override void OnActivate()
	{
		base.OnActivate();

		if (SubTargets == null) return;
		foreach(CharacterManager target in SubTargets) {
			PlayTargetFX(target);
		}

	}
	void PlayTargetFX(CharacterManager target) {

		if (target == null) {
			return;
		}

		// The warning is logged once for each target that is processed.
		if(TargetPrefab == null) {
			
			Debug.LogWarning ("Unassigned Target FX Prefab");
			return;
		}
		
		//try to match target fx bone with bone name
		
		Transform bone_to_apply = null;
		Transform[] bones_found = target.GetWorldObject().GetComponentsInChildren<Transform>();
		// The loop does not stop at a match, so when several transforms share the name, the last
		// one found is used.
		foreach(Transform t in bones_found) {
			if(t.name == TargetBoneName) {
				bone_to_apply = t;
			}
		}
		//resort to root if bone not available
		if(bone_to_apply == null)
		{
			bone_to_apply = target.GetWorldObject().transform;
		}

		BattleManager.LoadFXNew(TargetPrefab, bone_to_apply, Offset, Parented);
	}
}
