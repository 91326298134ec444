/*
 * Tweens the object to 66% of its scale over one second and plays a shrink sound on start. On
 * destroy it tweens back to the cached scale and re-applies each child status effect one second
 * later.
 */
using UnityEngine;

public class Shrinker : MonoBehaviour 
{
	private Vector3 cachedScale;

	public Shrinker()
	{
	}

	private void Start()
	{
		cachedScale = this.transform.localScale;

		LeanTween.scale(this.gameObject, cachedScale * 0.66f, 1.0f);

		// The sound plays immediately at start as an FX-type sound.
		SoundSource soundSource = this.gameObject.AddComponent<SoundSource>();
		soundSource.Sound = Resources.Load("Audio/bq_reditem_shrink_noscream") as AudioClip;
		soundSource.PlayOnStart = true;
		soundSource.SoundType = SoundManager.SoundTypes.FX;
		soundSource.DelayInSecondsMax = 0.0f;
	}

	private void OnDestroy()
	{
		LeanTween.scale(this.gameObject, cachedScale, 1.0f);

		StatusEffectVFX[] effects = GetComponentsInChildren<StatusEffectVFX>();

		foreach(StatusEffectVFX vfx in effects)
		{
			LeanTween.delayedCall(1.0f, vfx.Apply);
		}
	}
}
