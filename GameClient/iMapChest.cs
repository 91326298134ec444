/*
 * Map chest button that scales up from near zero over 0.5 seconds. After 1.5 seconds it punches
 * its scale every 5 seconds until Disable stops the loop.
 */
using UnityEngine;
using System.Collections;

public class iMapChest : iButton
{
	bool isAnimating = false;

	public void Init()
	{
		CachedTransform.localScale = new Vector3(0.01f, 0.01f, 1f);
		StartCoroutine("Bounce");
	}

	public void Disable()
	{
		if (isAnimating)
		{
			StopCoroutine("Bounce");
		}
	}

	IEnumerator Bounce()
	{
		isAnimating = true;

		iTween.ScaleTo(gameObject, new Vector3(1f, 1f, 1f), 0.5f);
		yield return new WaitForSeconds(1.5f);

		while (true)
		{
			iTween.PunchScale(gameObject, new Vector3(1f, 1f, 0f) * 0.5f, 1f);
			yield return new WaitForSeconds(5f);
		}
	}
}
