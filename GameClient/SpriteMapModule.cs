using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One module of the sprite map: an asset holding a group of sprites, looked up by sprite name.
/// SpriteMap loads a module when one of its sprites is first asked for.
/// </summary>
public class SpriteMapModule : ScriptableObject
{
	public Sprite[] sprites;

	private Dictionary<string, Sprite> spriteIndex;

	/// <summary>
	/// Returns null for a name the module does not hold. For duplicate names the first sprite wins.
	/// </summary>
	public Sprite GetSprite(string name)
	{
		if (spriteIndex == null)
		{
			spriteIndex = new Dictionary<string, Sprite>();
			if (sprites != null)
			{
				for (int i = 0; i < sprites.Length; i++)
				{
					if (sprites[i] != null && !spriteIndex.ContainsKey(sprites[i].name))
					{
						spriteIndex.Add(sprites[i].name, sprites[i]);
					}
				}
			}
		}

		Sprite sprite;
		spriteIndex.TryGetValue(name, out sprite);
		return sprite;
	}
}
