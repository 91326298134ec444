using UnityEngine;

[AddComponentMenu("Custom/Animated Sprite Sheet")]

public class AnimatedSpriteSheet : MonoBehaviour {

	public bool GlowMap;

	public int uvAnimationTileX = 30; //Here you can place the number of columns of your sheet.
	public int uvAnimationTileY = 1; //Here you can place the number of rows of your sheet.
		
	public bool Cropping = true;

	public float framesPerSecond = 10.0f;       // Change this value to set the FPS (frames per second) the animation plays at.

	public int MaterialNumber;

	public bool sharedMaterial;

	private Material[] _Mat;
	
	void Awake()
	{
			if(sharedMaterial)
		{
			_Mat = gameObject.renderer.sharedMaterials;
		}

		else
		{
			_Mat = gameObject.renderer.materials;
		}

		// Called here so the first frame's offset is set before the first Update.
		Update();

	}
	
	
	void Update()
	{
		if(sharedMaterial)
		{
			_Mat = gameObject.renderer.sharedMaterials;
		}
		
		else
		{
			_Mat = gameObject.renderer.materials;
		}
		
		for ( int i = 0; i < _Mat.Length ; i++ ) {
			
			// Only the material at MaterialNumber is animated; an index outside the array animates
			// nothing.
			if(i == MaterialNumber)
			{
				
				// The frame index wraps over all tiles. For example, a 30x1 sheet at 10 fps with
				// Time.time 4.25 gives frame 42 % 30 = 12, so the u offset is 12 * (1/30) = 0.4.
				int index = (int)(Time.time * framesPerSecond); 
				index = index % (uvAnimationTileX * uvAnimationTileY);
				
				Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
				
				int uIndex = index % uvAnimationTileX;
				int vIndex = index / uvAnimationTileX;
				
				// build offset
				// v coordinate is the bottom of the image in opengl so we need to invert.
				Vector2 offset = new Vector2 (uIndex * size.x, (1.0f - size.y) - vIndex * size.y);
				
				_Mat[i].SetTextureOffset ( "_MainTex", offset ); 
				
				if(Cropping)
				{
					_Mat[i].SetTextureScale ( "_MainTex", size ); 
				}
				
				if(GlowMap)
				{
					
					_Mat[i].SetTextureOffset ( "_Illum", offset ); 
					
					if(Cropping)
					{
						_Mat[i].SetTextureScale ( "_Illum", size ); 
					}
				}
			}
		}
	}
}
