/*
 * Applies a stored position, rotation and scale to this object's transform, picked by matching an
 * entry's Id against the given type string; nothing happens when Data is null or empty.
 */
using UnityEngine;

public class CharacterTransformOverride : MonoBehaviour
{
	public TransformOverrideData[] Data;

	public CharacterTransformOverride()
	{
	}

	public void Init(string type)
	{
		if (this.Data != null && this.Data.Length != 0)
		{
			Transform transforms = base.transform;
			if (!(transforms == null))
			{
				TransformOverrideData[] dataArray = this.Data;
				// The loop never stops early, so if several entries share the Id, the last one's
				// values win.
				for (int i = 0; i < dataArray.Length; i++)
				{
					TransformOverrideData transformOverrideDatum = dataArray[i];
					if (!(transformOverrideDatum.Id != type))
					{
						// useGlobal switches position and rotation between world and
						// parent-relative space; scale is set as local in both branches.
						if (!transformOverrideDatum.useGlobal)
						{
							transforms.localPosition = transformOverrideDatum.Position;
							transforms.localEulerAngles = transformOverrideDatum.Rotation;
							transforms.localScale = transformOverrideDatum.Scale;
						}
						else
						{
							transforms.position = transformOverrideDatum.Position;
							transforms.eulerAngles = transformOverrideDatum.Rotation;
							transforms.localScale = transformOverrideDatum.Scale;
						}
					}
				}
			}
		}
	}
}
