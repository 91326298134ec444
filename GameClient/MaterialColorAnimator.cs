using UnityEngine;

public class MaterialColorAnimator : MonoBehaviour {

	// Property to animate
	public string materialProperty	= "_GlowColor";

	private float tempRotation;
	public AnimationCurve curve;
	// Colors
	public Color ColorA	= Color.white;
	public Color ColorB	= Color.black;
    public float speed = 1;
	
	// Shared vs instance 
	public bool sharedMaterials = true ;
	
	private Material mat;
	
	private Vector3 colA;
    private Vector3 colB;
	
	void Awake ()
	{
		// Grab a reference to our material
		if (sharedMaterials == true)
			mat = transform.renderer.sharedMaterial;
		else
			mat = transform.renderer.material;
				
		// disable this component if the property is missing
		if (!mat.HasProperty(materialProperty)) {
			Debug.Log("Hey fool! " + mat.name + " does not have " + materialProperty);
			enabled = false;
			return;
		}
	}

    float startTime;
    void OnEnable()
    {
        startTime = Time.time;
    }
	
	void Update  () {
        
        //Convert Colors to Vector3 so we can use Vector3.Lerp
        colA = new Vector3(ColorA.r, ColorA.g, ColorA.b);
        colB = new Vector3(ColorB.r, ColorB.g, ColorB.b);

        // Curve time is seconds since enable multiplied by speed; with speed 2, curve time 1 is
        // reached after 0.5 s.
        float tweenTime = curve.Evaluate((Time.time - startTime) * speed);

        //Tween between colorA and colorB
        Vector3 tempCol = Vector3.Lerp(colA, colB, tweenTime);
        // Alpha is always written as 1; the alpha of ColorA and ColorB is not used.
        mat.SetColor(materialProperty, new Color(tempCol.x, tempCol.y, tempCol.z, 1));
	}
}
