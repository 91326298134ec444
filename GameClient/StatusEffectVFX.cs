/*
 * Spawns one visual effect object for a status effect on a target character, and can also start an
 * animation. Either Init overload stores the settings and then calls Apply, which replaces any
 * earlier effect object. The overload that takes a type loads through
 * StatusEffectOverride.LoadEffect, while the other loads a prefab and attaches it to a named bone.
 * OnDestroy removes the effect along with this component.
 */
using UnityEngine;

public class StatusEffectVFX : MonoBehaviour
{
    public GameObject fx;
    protected StatusEffectOverride seo;

    protected string fileName;
    protected string boneName;
    protected string anim;

    protected GameObject targetObj;

    protected TorlaNex.MightAndMayhem.Client.Models.EffectTypes type;
    protected bool usesSeo = false;

    // Use this for initialization
    public virtual void Init(string _filename, GameObject _targObj, string _boneName, string _anim)
    {
        fileName = _filename;
        targetObj = _targObj;
        boneName = _boneName;
        anim = _anim;
        // Clears the override settings so Apply takes the prefab-and-bone path even if the other
        // overload ran earlier.
        seo = null;
        usesSeo = false;
        Apply();
    }

    public virtual void Init(string _filename, GameObject _targetObj, TorlaNex.MightAndMayhem.Client.Models.EffectTypes _type, string _boneName, string _anim = "", StatusEffectOverride _seo = null)
    {
        fileName = _filename;
        targetObj = _targetObj;
        type = _type;
        boneName = _boneName;
        seo = _seo;
        usesSeo = true;
        anim = _anim;
        Apply();
    }

    public virtual void Apply()
    {
        // Destroys the previous effect so that calling Apply again leaves one effect object, not
        // two.
        if (fx != null)
        {
            Destroy(fx);
        }

        if (usesSeo)
        {
            fx = StatusEffectOverride.LoadEffect(fileName, targetObj, type, boneName, seo);
        }
        else
        {
            Transform attachTo = null;

            var bones = targetObj.GetComponentsInChildren<Transform>();
            // The loop has no break, so the last child transform with a matching name wins.
            foreach (var bone in bones)
            {
                if (bone.name == boneName)
                {
                    attachTo = bone;
                }
            }

            var resourceObject = (GameObject)Resources.Load("Cinematic/Prefabs/" + fileName, typeof(GameObject));

            if (attachTo != null)
            {
                fx = (GameObject)Instantiate(resourceObject, attachTo.transform.position, Quaternion.identity);

                fx.transform.parent = attachTo.transform;
                // The prefab's own root position and rotation are reused as an offset from the
                // bone.
                fx.transform.localPosition = resourceObject.transform.position;
                fx.transform.localRotation = resourceObject.transform.rotation;
            }
            else
            {
                fx = (GameObject)Instantiate(resourceObject, targetObj.transform.position, Quaternion.identity);
                // With no matching bone, the effect starts at the target's position but moves with
                // this component's transform.
                fx.transform.parent = this.transform;
            }
        }

        if (anim != string.Empty)
        {
			// Unity's overloaded equality treats a destroyed component as null, so this returns
			// before using a destroyed object.
			if (this == null || this.gameObject == null) {
				return;
			}

            Animator anim = GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetBool(this.anim, true);
            }
        }
    }

    void OnDestroy()
    {
        Destroy(fx);
    }
}
