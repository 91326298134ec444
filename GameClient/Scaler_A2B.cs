/*
 * On each enable, resets the scale to the one captured in Awake and runs Grow. Grow waits Delay,
 * then every frame sets the scale from startSize toward TargetSize using the easing chosen by
 * TangentType over Duration seconds. At the end it sets exactly TargetSize.
 */
using UnityEngine;
using System.Collections;

public class Scaler_A2B : MonoBehaviour {
    public float Delay;
    public enum Tangents { Linear, Flat, EaseOut, EaseIn, Burp};
    public Tangents TangentType;            

    Transform t;
    public Vector3 TargetSize = Vector3.zero;
    Vector3 startSize;
    public float Duration = 1.0f;
    float startTime;

    void Awake()
    {
        t = transform;
        startSize = t.localScale;

    }
    void OnEnable()
    {
        startTime = Time.time;
        t.localScale = startSize;
        StartCoroutine("Grow");
    }
    IEnumerator Grow()
    {
        yield return new WaitForSeconds(Delay); ;

        float delta = 0;

        // delta adds up frame times, so delta/Duration stays below 1 inside the loop. With
        // Duration 1 and 0.3 s frames, it uses 0, 0.3, 0.6 and 0.9, then leaves the loop at 1.2.
        // With Duration 0 the loop is skipped.
        while (delta < Duration)
        {
            if (TangentType == Tangents.Linear)
                t.localScale = Vector3.Lerp(startSize, TargetSize, delta / Duration);
            if (TangentType == Tangents.Flat)
                t.localScale = MathFX.Flat(startSize, TargetSize, delta / Duration);
            if (TangentType == Tangents.EaseIn)
                t.localScale = MathFX.EaseIn(startSize, TargetSize, delta / Duration);
            if (TangentType == Tangents.EaseOut)
                t.localScale = MathFX.EaseOut(startSize, TargetSize, delta / Duration);
            if (TangentType == Tangents.Burp)
                t.localScale = MathFX.Burp(startSize, TargetSize, delta / Duration);

            delta += Time.deltaTime;
            yield return null;
        }
        // Frame steps rarely land on Duration exactly, so this sets the precise end value.
        t.localScale = TargetSize;
    }
	
}
