/*
 * Adds a material loaded from the Cinematic resources folder as a second material on the first
 * child skinned mesh renderer, and puts back the original single material on destroy.
 */
using UnityEngine;

public class MaterialSwapper : MonoBehaviour 
{
	private Material oldMat;
	private Material newMat;

	public MaterialSwapper()
	{
	}

	public void Init(string matFileName)
	{
		newMat = Resources.Load("Cinematic/" + matFileName) as Material;
		// If the resource fails to load, the renderer is left untouched.
		if (newMat)
		{
			SkinnedMeshRenderer skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
			if (skinnedMeshRenderer)
			{
				oldMat = skinnedMeshRenderer.material;
				// The original stays in slot 0 and the loaded material is layered in slot 1.
				skinnedMeshRenderer.materials = new Material[2] { oldMat, newMat };
			}
		}
	}

	public void OnDestroy()
	{
		SkinnedMeshRenderer skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		if (skinnedMeshRenderer != null)
		{
			skinnedMeshRenderer.material = oldMat;
			skinnedMeshRenderer.materials = new Material[1] { oldMat };
		}
	}
}
