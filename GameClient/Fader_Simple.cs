/*
 * Fades the alpha of one material color along Curve. Awake picks the shared or per-instance
 * material, finds the first of _mainColor, _TintColor or _Color that it has, and applies
 * StartOpacity. Each enable restarts the clock, and Update writes Curve at the elapsed seconds as
 * alpha.
 */
using UnityEngine;

public class Fader_Simple : MonoBehaviour {

	[HideInInspector] public float StartOpacity = 0.0f;
	[HideInInspector]public float TargetOpacity = 1.0F;

	public AnimationCurve Curve; 
	private Material mat;

	public bool sharedMaterials = false ;
	private bool started = false;
	private float alpha;
	private string colorProperty;
	
	float startTime;

	void Awake () {

		// Changing the shared material affects every renderer that uses it, while material gives
		// this renderer its own copy.
		if (sharedMaterials == true)
			mat = transform.renderer.sharedMaterial;
		else
			mat = transform.renderer.material;
					
		if (mat.HasProperty("_mainColor"))
		{
			colorProperty = "_mainColor";	
		}
		else if (mat.HasProperty("_TintColor"))
		{
			colorProperty = "_TintColor";	
		}
		else if (mat.HasProperty("_Color"))
		{
			colorProperty = "_Color";	
		}
		else
		{
			Debug.Log("Color to fade not found");
			return;
		}
		
		alpha = StartOpacity;
		AdjustAlpha();
	} 

	void OnEnable(){
		startTime = Time.time;
	}

	void Update () {
	
		alpha = Curve.Evaluate(Time.time - startTime);
		// Curve values outside 0..1 are clamped, so 1.3 becomes 1.
		alpha = Mathf.Clamp01(alpha);
		AdjustAlpha();
	}
	
	void AdjustAlpha(){
		
		if (mat == null){
			Debug.Log("No Material");
			return; 
		}

		Color col = mat.GetColor(colorProperty);
		
		col.a = alpha;
		mat.SetColor(colorProperty,col);
	}

}
