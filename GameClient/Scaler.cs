/*
 * Grows or shrinks the object's local scale from StartScale toward EndScale once Delay seconds
 * have passed since Awake or the last enable. In Sine mode the scale swings back and forth;
 * otherwise it ramps once over Duration, and only the Linear tangent moves it.
 */
using UnityEngine;

[AddComponentMenu("Custom/Scaler")]
public class Scaler : MonoBehaviour {
    /// <summary>
    /// 配置类型
    /// </summary>
    public enum Tangents { Linear, Flat, EaseOut, EaseIn, Burp };

    public Vector3 StartScale;
    public Vector3 EndScale;
    public float Duration = 1f;
    public float Frequency = 1f;
    public float Delay;
    public Tangents TangentType;
    public bool Sine;
    public float Speed = 1f;
    public Vector3 Range = new Vector3(1f, 1f, 1f);

    private float StartTime;
    private float tempScale;
    private Transform _Transform;
    private Vector3 OriginalScale;
    private float tempTime;

    private void Awake() {
        _Transform = transform;
        OriginalScale = transform.localScale;
        StartTime = Time.time;
    }

    private void OnEnable() {
        // Puts back the scale captured in Awake, so the object shows that size during each new
        // Delay.
        transform.localScale = OriginalScale;
        StartTime = Time.time;
    }

	/// <summary>
    /// 计算过度属性
    /// </summary>
	private void Update () {
        if (Time.time - StartTime > Delay)
        {
            if (Sine)
            {
                // Abs folds the sine into 0..1, giving a full swing every π/Frequency seconds.
                tempTime = Mathf.Abs(Mathf.Sin(Time.time * Frequency));
                _Transform.localScale = Vector3.Lerp(StartScale, EndScale, tempTime);
            }
            else
            {
                // With Delay 1 and Duration 2, two seconds after StartTime gives (2-1)/2 = 0.5;
                // the clamp then holds EndScale.
                tempTime = Mathf.Clamp(((Time.time - (StartTime + Delay)) / Duration), 0f, 1f);
                switch (TangentType) {
                    case Tangents.Linear:
                        _Transform.localScale = Vector3.Lerp(StartScale, EndScale, tempTime);
                        break;
                }
            } 
        }
	}
}
