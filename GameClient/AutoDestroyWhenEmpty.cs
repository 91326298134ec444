using UnityEngine;

/// <summary>
/// Destroys the object it sits on once it has no children left, e.g. a render container whose
/// models have all been removed. The check starts with the first Update, so children added in the
/// frame the object is made count.
/// </summary>
public class AutoDestroyWhenEmpty : MonoBehaviour
{
	void Update()
	{
		if (transform.childCount == 0)
		{
			Destroy(gameObject);
		}
	}
}
