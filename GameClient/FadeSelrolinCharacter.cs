/*
 * Tweens a value from one number to another and writes each step to a shader property on the child
 * skinned mesh's material, then removes this component.
 */
using UnityEngine;

public class FadeSelrolinCharacter : MonoBehaviour
{

	SkinnedMeshRenderer skr;

	void Awake()
	{
		skr = GetComponentInChildren<SkinnedMeshRenderer>();
	}
	
	public void Fade(float from, float to, float time)
	{
		LeanTween.value(gameObject, updateAlpha, from, to, time).setOnComplete(DestroySelf);
	}

	void DestroySelf()
	{
		// Only this component is destroyed; the game object and its renderer stay.
		Destroy(this);
	}

	void updateAlpha(float alpha)
	{
		if(skr != null)
		{
			// GHETTO DISSOLVE
			skr.material.SetFloat("_Fresnel_Trans_Switch", alpha);
		}
	}
}
