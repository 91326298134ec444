using UnityEngine;

/// <summary>
/// Destroys the object it sits on once its target is gone, e.g. a render camera whose UI image has
/// been destroyed. Before Init there is no target and nothing happens.
/// </summary>
public class AutoDestroyWhenTargetIsNull : MonoBehaviour
{
	private Transform target;
	private bool hasTarget;

	public void Init(Transform target)
	{
		this.target = target;
		hasTarget = target != null;
	}

	void Update()
	{
		if (hasTarget && target == null)
		{
			Destroy(gameObject);
		}
	}
}
