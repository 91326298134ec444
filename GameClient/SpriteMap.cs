/*
 * Maps sprite names to the module asset that holds them and loads modules on demand. Init loads
 * the map asset from Resources, and OnEnable indexes moduleSprites by name. GetSprite then
 * resolves a name to its module, instantiating and caching that module the first time. Unknown
 * names or modules yield nullSprite, and the unload methods destroy the cached module copies.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class SpriteMap : ScriptableObject
{
	[System.Serializable]
	public class ModuleSprite
	{
		public string name;

		public string module;
	}

	public const string path = "UI/Prefabs/Assets/SpriteMap";

	public const string modulePath = "UI/Prefabs/Assets/SpriteMapModule";

	public const string moduleFormat = "UI/Prefabs/Assets/SpriteMapModule_{0}";

	public Sprite nullSprite;

	public string[] modulePaths;

	public ModuleSprite[] moduleSprites;

	/// <summary>
	/// These tables are static, so they are shared and are replaced whenever any SpriteMap is
	/// enabled.
	/// </summary>
	private static Dictionary<string, int> mapIndex;

	private static Dictionary<string, SpriteMapModule> loadedModules;

	public static SpriteMap Instance;

	public static void Init()
	{
		if (Instance != null)
		{
			return;
		}
		Instance = Resources.Load("UI/Prefabs/Assets/SpriteMap", typeof(SpriteMap)) as SpriteMap;
	}

	public static Sprite GetSprite(string key)
	{
		if (Instance == null)
		{
			Debug.LogWarningFormat("Failed to GetSprite because SpriteMap has not been initialized.");
			return null;
		}
		return Instance.GetSprite_Internal(key);
	}

	private void OnEnable()
	{
		loadedModules = new Dictionary<string, SpriteMapModule>();
		mapIndex = new Dictionary<string, int>();
		if (moduleSprites == null)
		{
			return;
		}
		for (int i = 0; i < moduleSprites.Length; i++)
		{
			// For duplicate names the first entry is kept.
			if (!mapIndex.ContainsKey(moduleSprites[i].name))
			{
				mapIndex.Add(moduleSprites[i].name, i);
			}
		}
	}

	private Sprite LoadSprite(string module, string name)
	{
		if (loadedModules.ContainsKey(module))
		{
			Sprite sprite = loadedModules[module].GetSprite(name);
			if (sprite == null)
			{
				return nullSprite;
			}
			return sprite;
		}
		// A module not yet loaded is found by its path suffix, copied with Instantiate and cached,
		// and the recursive call then reads it from the cache. A module with no matching path
		// caches nothing, so each later request searches again.
		for (int i = 0; i < modulePaths.Length; i++)
		{
			if (modulePaths[i].EndsWith(string.Format("UI/Prefabs/Assets/SpriteMapModule_{0}", module)))
			{
				SpriteMapModule value = Object.Instantiate(Resources.Load<SpriteMapModule>(modulePaths[i]));
				loadedModules.Add(module, value);
				return LoadSprite(module, name);
			}
		}
		return nullSprite;
	}

	public Sprite GetSprite_Internal(string name)
	{
		if (mapIndex.ContainsKey(name))
		{
			ModuleSprite moduleSprite = moduleSprites[mapIndex[name]];
			return LoadSprite(moduleSprite.module, moduleSprite.name);
		}
		return nullSprite;
	}

	public static void UnloadSpriteModule(string moduleName, bool cleanupResources)
	{
		if (loadedModules.ContainsKey(moduleName))
		{
			SpriteMapModule spriteMapModule = loadedModules[moduleName];
			loadedModules.Remove(moduleName);
			Object.Destroy(spriteMapModule);
		}
		if (cleanupResources)
		{
			Resources.UnloadUnusedAssets();
		}
	}

	public static void UnloadAllSprites(bool cleanupResources)
	{
		// Keys are copied first because UnloadSpriteModule removes entries, and removing them
		// while enumerating the dictionary would throw. Unused assets are unloaded once at the end
		// rather than once per module.
		string[] array = new string[loadedModules.Count];
		loadedModules.Keys.CopyTo(array, 0);
		for (int i = 0; i < array.Length; i++)
		{
			UnloadSpriteModule(array[i], false);
		}
		if (cleanupResources)
		{
			Resources.UnloadUnusedAssets();
		}
	}
}
