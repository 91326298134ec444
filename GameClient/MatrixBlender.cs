/*
 * Animates the attached camera's projection matrix toward a target by linearly interpolating all
 * 16 elements each frame. BlendToMatrix stops every coroutine running on this component, then
 * starts a new blend from whatever matrix the camera currently has.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class MatrixBlender : MonoBehaviour
{
    public static Matrix4x4 MatrixLerp(Matrix4x4 from, Matrix4x4 to, float time)
    {
        Matrix4x4 res = new Matrix4x4();
        for (int i = 0; i < 16; i++)
            res[i] = Mathf.Lerp(from[i], to[i], time);
        return res;
    }

    IEnumerator LerpFromTo(Matrix4x4 src, Matrix4x4 dest, float duration)
    {
        var startTime = Time.time;
        // The loop exits before the fraction reaches 1, so the final assignment snaps exactly onto
        // dest.
        while (Time.time - startTime < duration) {
            camera.projectionMatrix = MatrixLerp(src, dest, (Time.time - startTime) / duration);
            yield return 1;
        }
        camera.projectionMatrix = dest;
    }

    public Coroutine BlendToMatrix(Matrix4x4 targetMatrix, float duration)
    {
        StopAllCoroutines();
        return StartCoroutine(LerpFromTo(camera.projectionMatrix, targetMatrix, duration));
    }
}
