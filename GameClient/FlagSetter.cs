/*
 * Puts the account's active battle flag material on a renderer under this object and tints it
 * every frame. Set loads a material from Resources by the flag's atlas and icon ids and applies
 * it, preferring a SkinnedMeshRenderer over a MeshRenderer. Start runs Set once and subscribes it
 * to Account.BattleFlagActivated, and OnDestroy removes that subscription. Update copies the
 * nearest ancestor MainMenu_IslandController's LastColorValue into the material's _Color as a grey
 * level with alpha 1.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class FlagSetter : MonoBehaviour
{
	private MainMenu_IslandController _cachedController;

	/// <summary>
	/// The search starts at the parent, not this object, and climbs until a controller is found; if
	/// none exists the cache stays null and the walk repeats on every access.
	/// </summary>
	private MainMenu_IslandController CachedController
	{
		get
		{
			if(_cachedController == null)
			{
				Transform lastTransform = transform.parent;
				while(lastTransform != null)
				{
					_cachedController = lastTransform.GetComponent<MainMenu_IslandController>();
					if(_cachedController != null) break;

					lastTransform = lastTransform.parent;
				}

			}
			return _cachedController;
		}
	}

	private Material _cachedMaterial;
	/// <summary>
	/// Reading renderer.material gives that renderer its own material instance, so the per-frame
	/// tint changes only this flag.
	/// </summary>
	public Material CachedMaterial
	{
		get
		{
			if(_cachedMaterial == null)
			{
				if(CachedSkinnedMeshRenderer != null)
				{
					_cachedMaterial = CachedSkinnedMeshRenderer.material;
				}
				else if(CachedMeshRenderer != null)
				{
					_cachedMaterial = CachedMeshRenderer.material;
				}
			}
			return _cachedMaterial;
		}
	}

	private MeshRenderer _cachedMeshRenderer;
	public MeshRenderer CachedMeshRenderer
	{
		get
		{
			if(_cachedMeshRenderer == null)
			{
				_cachedMeshRenderer = GetComponentInChildren<MeshRenderer>();
			}
			return _cachedMeshRenderer;
		}
	}

	private SkinnedMeshRenderer _cachedSkinnedMeshRenderer;
	public SkinnedMeshRenderer CachedSkinnedMeshRenderer
	{
		get
		{
			if(_cachedSkinnedMeshRenderer == null)
			{
				_cachedSkinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
			}
			return _cachedSkinnedMeshRenderer;
		}
	}
	
    private void Start()
    {
		Account.BattleFlagActivated += Set;
		Set();
	}
	void OnDestroy()
	{
		Account.BattleFlagActivated -= Set;
	}

	public void Set()
	{
		// An unknown flag id is logged and the current material is kept.
		if(!GameMetadata.BattleFlags.ContainsKey(Account.account.ActiveBattleFlagID))
		{
			DisplayUtils.LogError("FlagSetter.Start : Invalid BattleFlag Id [" + Account.account.ActiveBattleFlagID.ToString() + "]");
			return;
		}
		BattleFlag flag = GameMetadata.BattleFlags[Account.account.ActiveBattleFlagID];
		
		if(flag == null)
		{
			DisplayUtils.LogError("FlagSetter.Start : BattleFlag is null.");
			return;
		}
		
		// The resource path is built from both ids; IconAtlasID 2 with IconID 15 loads
		// "UI/MenuFlags/Materials/iT2_15".
		Material mat = Resources.Load("UI/MenuFlags/Materials/iT" + flag.IconAtlasID.ToString() + "_" + flag.IconID.ToString(), typeof(Material)) as Material;
		
		if(mat == null)
		{
			DisplayUtils.LogError("FlagSetter.Start : Material is null.");
			return;
		}

		// Clearing the caches makes the renderers be looked up again and makes CachedMaterial
		// re-read the newly assigned material; without this, Update would keep tinting the old
		// one.
		_cachedMeshRenderer = null;
		_cachedSkinnedMeshRenderer = null;
		_cachedMaterial = null;

		if(CachedSkinnedMeshRenderer != null)
		{
			CachedSkinnedMeshRenderer.material = mat;
		}
		else if(CachedMeshRenderer != null)
		{
			CachedMeshRenderer.material = mat;
		}
	}

	private void Update()
	{
		if(CachedController == null)
		{
			return;
		}
		
		if(CachedMaterial == null)
		{
			return;
		}
		
		// All three colour channels get the same value, so a LastColorValue of 0.5 gives a
		// mid-grey tint.
		CachedMaterial.SetColor("_Color", new Color(CachedController.LastColorValue, CachedController.LastColorValue, CachedController.LastColorValue, 1));
	}
}
