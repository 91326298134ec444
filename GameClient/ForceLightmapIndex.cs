/*
 * Applies a fixed lightmap index at start to the renderers on this object itself, not its
 * children.
 */
using UnityEngine;

public class ForceLightmapIndex : MonoBehaviour {

	public int index;

	// Use this for initialization
	void Start () {
		Renderer[] rendr = this.gameObject.GetComponents<Renderer> ();
		foreach (Renderer r in rendr) {
			r.lightmapIndex = index;
		}
	}
}
