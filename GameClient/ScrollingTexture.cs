using UnityEngine;

public class ScrollingTexture : MonoBehaviour {
	public Vector2 scrollRate;
	private Material toScroll;

	// Use this for initialization
	void Start () {
		toScroll = renderer.material;

	}
	
	// Update is called once per frame
	void Update () {
		// The offset builds up by scrollRate per second; a rate of (0.5, 0) moves half a texture
		// width each second.
		toScroll.SetTextureOffset("_MainTex", toScroll.GetTextureOffset("_MainTex") + scrollRate * Time.deltaTime);
	}
}
