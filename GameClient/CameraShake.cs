/*
 * Shakes the main camera for 0.7 seconds through iTween while drag and pinch input are turned off,
 * then turns them back on when the tween completes. A component added on first use to the main
 * camera holds the flag that keeps shakes from overlapping.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    public bool isShaking;
    private DragRecognizer dr; //only needed for not being able to zoom in/out when camera is shaking...
    private PinchRecognizer pr; //only needed for not being able to zoom in/out when camera is shaking...

    private static CameraShake instance=null;
    public static CameraShake Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Camera.main.gameObject.AddComponent<CameraShake>();
            }
            return instance;
        }
    }
    private void shakeCamera()
    {
        if (dr == null)
        dr = Camera.main.gameObject.GetComponent<DragRecognizer>();

        if (pr == null)
            pr = Camera.main.gameObject.GetComponent<PinchRecognizer>();
        dr.enabled = false;
        pr.enabled = false;

        // Shakes up to 0.3 units per axis, ignores time scale, and calls TurnOnCamControls on this
        // object when done.
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("amount", Vector3.one * 0.3f, "time", 0.7f, "oncomplete", "TurnOnCamControls", "oncompletetarget", this.gameObject, "ignoretimescale",true ));
    }

    public static void ShakeCamera()
    {
        // A call made while a shake is running is ignored.
        if (Instance.isShaking == false)
        {
            Instance.isShaking = true;
            Instance.shakeCamera();
        }
    }

    public void TurnOnCamControls()
    {
        if (dr == null)
            dr = Camera.main.gameObject.GetComponent<DragRecognizer>();

        if (pr == null)
            pr = Camera.main.gameObject.GetComponent<PinchRecognizer>();
        dr.enabled = true;
        pr.enabled = true;

        // Cleared last so the next ShakeCamera call can start a new shake.
        isShaking = false;
    }

    public void OnDestroy()
    {
        Destroy(Instance);
    }
}
