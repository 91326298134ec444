/*
 * Plays an intro transition on the first skinned mesh under its object as soon as it starts. A
 * coroutine drives the first material's fade switch and, when set, a temporary copy of
 * transitionMat's rim power along the two curves, then restores the fade value and removes the
 * copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RobotHordeIntroFX : MonoBehaviour {

    public Material transitionMat;
    public AnimationCurve glowSpread;
    public AnimationCurve characterFade;
    public float speed = 1;

    public RobotHordeIntroFX() {

    }

    void Start()
    {
        StartCoroutine("matSwap");
    }

    private IEnumerator matSwap()
    {
        Renderer r = transform.GetComponentInChildren<SkinnedMeshRenderer>();
        List<Material> mats = new List<Material>(r.materials);
        // Runs for the later of the two curves' last key times, e.g. keys ending at 1.5 and 2 give
        // 2 seconds at speed 1.
        float duration = Mathf.Max(glowSpread.keys[glowSpread.length - 1].time, characterFade.keys[characterFade.length - 1].time);
        if (transitionMat)
        {
            // The copy is appended last, so mats[mats.Count - 1] addresses it and the final
            // RemoveAt takes it off again.
            mats.Add(new Material(transitionMat));
            r.materials = mats.ToArray();
        }
        float cachedValue = mats[0].GetFloat("_Fresnel_Trans_Switch");
        for (float t = 0; t < duration; t += Time.deltaTime * speed)
        {
            if (mats.Count > 0)
            {
                mats[0].SetFloat("_Fresnel_Trans_Switch", Mathf.Clamp01(characterFade.Evaluate(t)));
            }
            if (transitionMat)
            {
                mats[mats.Count - 1].SetFloat("_RimPower", glowSpread.Evaluate(t));
            }
            yield return null;
        }
        if (mats.Count > 0)
        {
            mats[0].SetFloat("_Fresnel_Trans_Switch", cachedValue);
        }
        if (transitionMat)
        {
            mats.RemoveAt(mats.Count - 1);
            r.materials = mats.ToArray();
        }
    }

}
