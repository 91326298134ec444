/*
 * Keeps a HUD following its target on every frame by repeating the base projection in LateUpdate
 * with the offset saved by Init, and destroys the whole object once the target is gone.
 */
using UnityEngine;

public class UnitHUD_HealthBarOnly : UnitHUD
{
    public Vector3 pos;

    /// <summary>
    /// pos is set as soon as Init is called, before the returned coroutine runs.
    /// </summary>
    public override System.Collections.IEnumerator Init(Vector3 offset)
    {
        pos = offset;
        return base.Init(offset);
    }

    void LateUpdate()
    {
        if (this.target == null)
        {
            Destroy(this.gameObject);
            return;
        }
        // Projection waits until Start or Init has found mGameCam.
        if (mGameCam != null)
        {
            mPos = mGameCam.WorldToViewportPoint(this.target.position);
            mPos = mUICam.ViewportToWorldPoint(mPos);
            mPos += pos;
            mPos.z = 0;
            mTrans.position = mPos;
        }
    }
}
