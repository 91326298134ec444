/*
 * Spawns the visual object for a status effect on a character and returns it. If an override of
 * the matching Type is passed, its prefab is cloned, can be sized from the character's box
 * collider, and is placed in front of the character or at a named bone. Otherwise a prefab is
 * loaded by name from Resources and attached to the named bone, or to the character root.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class StatusEffectOverride : MonoBehaviour
{
	public EffectTypes Type;
	public GameObject statusEffectOverride;
	public CinematicAbility cineAbilityRef;

	public bool parented;
	public Bone targetBone;

	public bool stationary=false;
	public bool scaleToCharacter=false;

	public static GameObject LoadEffect(string effectName, GameObject targetObj, EffectTypes type, string targetBone, StatusEffectOverride seo=null)
	{
		GameObject gm;
		GameObject effectObj;
		if(seo != null && seo.Type==type)
		{
			effectObj=seo.statusEffectOverride;
			
			ParticleSystem fx = effectObj.GetComponent<ParticleSystem>();
			
			BoxCollider bc = targetObj.GetComponentInChildren<BoxCollider>();
			
			// Size is the mean of the first child BoxCollider's x and z, so 2 and 1 give 1.5; with
			// no collider it stays 1.
			float size=1.0f;
			if(bc!=null)
			{
				Vector3 v = bc.size;
				size = (bc.size.x + bc.size.z) * .5f;
			}
			
			float origStartSize=1;
			// The prefab's start size is changed only for the moment Instantiate copies it and is
			// put back straight after, so the shared prefab keeps its own value.
			if(fx!=null && seo.scaleToCharacter)
			{
				origStartSize = fx.startSize;
				fx.startSize = size;
			}
			
			gm= Instantiate(effectObj) as GameObject;
			
			if(fx!=null && seo.scaleToCharacter)
			{
				fx.startSize = origStartSize;
			}
			
			if(gm==null)
				return null;
			
			Transform fxTrans=gm.transform;
			Transform bone = null;
			Transform tar = targetObj.transform;
			
			// Without a particle system, the clone's whole transform is scaled instead.
			if(fx==null && seo.scaleToCharacter)
			{
				fxTrans.localScale *= size;
			}
			
			
			// Stationary effects sit one size unit in front of the character, are not parented and
			// skip the bone search.
			if(seo.stationary)
			{
				fxTrans.position = tar.position;
				fxTrans.position+=tar.forward * size;
				
				return gm;
			}
			
			// If several children share the bone name, the last one found wins; the name-based
			// branch below does the same.
			foreach(Transform tran in targetObj.GetComponentsInChildren<Transform>())
			{
				if(tran.name == seo.targetBone.ToString())
					bone=tran;
			}
			
			if(bone!=null)
			{
				fxTrans.position = bone.position;
				if(seo.parented)
					fxTrans.parent = bone.transform;
			}
			else
			{
				fxTrans.position = targetObj.transform.position;
			}
			
		}
		else
		{
			Transform fxTransform = null;
			
			// Find the correct bone.
			foreach(Transform fxTrans in targetObj.GetComponentsInChildren<Transform>())
			{
				if(fxTrans.name == targetBone)
				{
					fxTransform = fxTrans;
				}
			}
			
			// Load the Status Effect.
			effectObj = (GameObject)Resources.Load ("Cinematic/Prefabs/" + effectName, typeof(GameObject));
			
			// Show the Status Effect.
			if(fxTransform!=null)
			{
				gm = (GameObject) Instantiate (
					effectObj,
					fxTransform.transform.position,
					Quaternion.identity);
				
				// The parent is set before the local position and rotation, so the prefab's root
				// offset ends up relative to the bone.
				gm.transform.parent = fxTransform.transform;
				gm.transform.localPosition = effectObj.transform.position;
				gm.transform.localRotation = effectObj.transform.rotation;
				
			}
			else
			{
				gm = (GameObject) Instantiate (
					effectObj,
					targetObj.transform.position,
					Quaternion.identity);
				
				gm.transform.parent = targetObj.transform;
			}
		}

		return gm;
	}
}
