/*
 * Places a UI element over a world-space target. It projects the target into viewport coordinates
 * with the camera that renders the target's layer, then back into world space with the camera that
 * renders this object's layer, adds an offset and sets z to 0. Start does this once with a fixed
 * 0.3 upward offset. Init does it after waiting until the end of the frame, using an offset given
 * by the caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Examples/Unit HUD")]
public class UnitHUD : MonoBehaviour
{
    public Transform target;
    public Transform mTrans;
    public Camera mGameCam;
    public Camera mUICam;
    public Vector3 mPos;

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public void Start()
    {
        // Without a target the HUD is deactivated and unparented; deactivating calls OnDisable,
        // which removes this component.
        if (target == null)
        {
            gameObject.SetActive(false);
            transform.parent = null;
            return;
        }

        mTrans = transform;
        mGameCam = NGUITools.FindCameraForLayer(target.gameObject.layer);
        mUICam = NGUITools.FindCameraForLayer(gameObject.layer);
        mPos = mGameCam.WorldToViewportPoint(target.position);
        mPos = mUICam.ViewportToWorldPoint(mPos);
        mPos += new Vector3(0, 0.3f, 0);
        mPos.z = 0;
        mTrans.position = mPos;

    }

    public virtual IEnumerator Init(Vector3 offset)
    {
        yield return new WaitForEndOfFrame();
        if (target == null)
        {
            gameObject.SetActive(false);
            transform.parent = null;
            yield break;
        }

        mTrans = transform;
        mGameCam = NGUITools.FindCameraForLayer(target.gameObject.layer);
        mUICam = NGUITools.FindCameraForLayer(gameObject.layer);
        mPos = mGameCam.WorldToViewportPoint(target.position);
        mPos = mUICam.ViewportToWorldPoint(mPos);
        mPos += offset;
        mPos.z = 0;
        mTrans.position = mPos;
    }

    void OnDisable()
    {
        Destroy(this);
    }
}
