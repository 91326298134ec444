using UnityEngine;

public class ScrollingTextureAdditiveTex : MonoBehaviour
{
	public Vector2 scrollRate;
	private Material toScroll;

	void Start ()
	{
		toScroll = GetComponent<Renderer>().material;
	}

	void Update ()
	{
		Vector2 offset = toScroll.GetTextureOffset("_AddTex");
		// Each axis advances by its rate times the frame time, and the modulo keeps offsets below
		// 1 in size; for example, 0.9 plus 0.2 becomes 0.1.
		offset.x = (offset.x + scrollRate.x * Time.deltaTime) % 1;
		offset.y = (offset.y + scrollRate.y * Time.deltaTime) % 1;
		toScroll.SetTextureOffset("_AddTex", offset);
	}
}
