using System.Collections;
using UnityEngine;

public class Fader_A2B : MonoBehaviour {
	public float StartOpacity = 1f;
	
	public float TargetOpacity;
	
	//length of time to fade out
	public float Duration = 1f;
	
	//wait Delay seconds before fading
	public float Delay;

	public bool sharedMaterials;

	private Material mat;

	private float alpha;
	
	private Color startColor;
	
	private float startTime;

	private string colorProperty;
	
	void Awake()
	{
		if(sharedMaterials)
		{
			mat = transform.renderer.sharedMaterial;
		}
		
		else
		{
			mat = transform.renderer.material;
		}

		// _mainColor wins over _TintColor. If neither exists, colorProperty stays null and
		// OnEnable never fades.
		if(mat.HasProperty("_mainColor"))
		{
			colorProperty = "_mainColor";
		}
		
		else if(mat.HasProperty("_TintColor"))
		{
			colorProperty = "_TintColor";
		}
		
		else
		{ 
			Debug.Log("Color to fade not found");
			return;
		}
		
		//cache the starting color
		startColor = mat.GetColor(colorProperty);   
	}
	
	//init and start coroutine, restore previous alpha
	void OnEnable () {
		startTime = Time.time;

		if(colorProperty == null)
		{
			return;
		}

		//reset to start color
		mat.SetColor(colorProperty, startColor);
		
		StartCoroutine ("Fade");
	}
	
    IEnumerator Fade ()
	{
		//wait delay seconds
		yield return new WaitForSeconds (Delay);
		
		//start fading the color
		float delta = 0;
		while(delta < Duration)
		{
			//lerp to target, linearly

			alpha = Mathf.Lerp(StartOpacity, TargetOpacity, delta/Duration);
			
			//set color with alpha
			Color tempColor = mat.GetColor(colorProperty);
			tempColor.a = alpha;
			
			//reset the attribute
			mat.SetColor(colorProperty, tempColor);
			
			delta += Time.deltaTime;
			
			yield return null;
		}
		Color endColor = mat.GetColor(colorProperty);
		endColor.a = TargetOpacity;
		mat.SetColor(colorProperty, endColor);
	}	
}
