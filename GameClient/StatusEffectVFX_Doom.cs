/*
 * Places the effect on the ground under the target, at the target's x and z and a height of 0.05.
 * It uses the prefab's rotation and has no parent.
 */
using UnityEngine;

public class StatusEffectVFX_Doom : StatusEffectVFX
{
    public override void Init(string _filename, GameObject _targObj, string _boneName, string _anim)
    {
        // Leaves seo and usesSeo unchanged because this Apply never reads them.
        fileName = _filename;
        targetObj = _targObj;
        boneName = _boneName;
        anim = _anim;
        Apply();
    }

    public override void Apply()
    {
        GameObject obj = (GameObject)Resources.Load("Cinematic/Prefabs/" + fileName, typeof(GameObject));
        fx = (GameObject)Instantiate(obj, new Vector3(targetObj.transform.position.x, 0.05f, targetObj.transform.position.z), obj.transform.rotation);
        if (anim != string.Empty)
        {
            Animator animComp = GetComponent<Animator>();
            if (animComp != null)
            {
                animComp.SetBool(anim, true);
            }
        }
    }
}
