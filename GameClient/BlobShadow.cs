/*
 * Creates a blob shadow from a Resources prefab next to a target and updates it every frame, in
 * play mode and in edit mode. Its size comes from the bounds of the owner's first
 * SkinnedMeshRenderer, and its position follows the owner's descendant named "b_Root". Ortho mode
 * uses a fixed rotation and a different scale. When the owner, the root bone or the renderer
 * cannot be found, the shadow destroys itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlobShadow : MonoBehaviour 
{
	static public void Create(Transform target)
	{
		BlobShadow.Create(target, false);
	}
	static public void Create(Transform target, bool ortho)
	{
		var go = Instantiate(Resources.Load("Shadow/Shadow") as GameObject) as GameObject;
		go.name = target.gameObject.name + "_BlobShadow";
		var t = go.transform;
		go.layer = target.gameObject.layer;
		DisplayUtils.SetLayerRecursively(t, LayerMask.LayerToName(target.gameObject.layer));
		// The shadow is a sibling of the target, not its child, so Update has to set its position
		// again every frame.
		t.parent = target.parent;
		t.position = target.position;
		
		// The prefab may already carry the component; it is added only when it is missing.
		BlobShadow s = go.GetComponent<BlobShadow>();
		if (null == s)
		{
			s = go.AddComponent<BlobShadow>();
		}
		s.Owner = target;
		s.Ortho = ortho;
	}

	static public void Create(CharacterManager target)
	{
		var go = Instantiate(Resources.Load("Shadow/Shadow") as GameObject) as GameObject;
		go.name = target.WorldObject.transform.name + "_BlobShadow";
		Transform t = go.transform;
		go.layer = target.WorldObject.layer;
		DisplayUtils.SetLayerRecursively(t, LayerMask.LayerToName(target.gameObject.layer));
		t.parent = target.WorldObject.transform.parent;
		t.position = target.WorldObject.transform.position;
		
		BlobShadow s = go.GetComponent<BlobShadow>();
		if (null == s)
		{
			s = go.AddComponent<BlobShadow>();
		}
	
		s.Owner = target.WorldObject.transform;
		s.Ortho = false;
		
		// Gives the character a reference back to its shadow.
		target.blobShadow = s;
	}

	public Transform Owner;
	public bool Ortho;

	private Transform root;
	private Transform Root
	{
		get{
			// Searches once for a Transform named "b_Root" among the owner and its descendants,
			// then keeps the result. If none exists the result stays null, and Update then
			// destroys the shadow.
			if (null == root && null != Owner)
			{
				var rootTransforms = Owner.GetComponentsInChildren<Transform>();
				foreach(var rt in rootTransforms)
				{
					if( rt.gameObject.name == "b_Root")
					{
						this.root = rt;
						break;
					}
				}
			}
			return root;
		}
	}

	private Transform cachedTransform;
	private Transform CachedTransform
	{
		get{
			if (null == cachedTransform)
			{
				cachedTransform = this.transform;
			}
			return cachedTransform;
		}
	}

	private SkinnedMeshRenderer cachedRenderer;
	private SkinnedMeshRenderer Renderer
	{
		get{
			if (null == cachedRenderer && null != Owner)
			{
				var meshRenderers = Owner.GetComponentsInChildren<SkinnedMeshRenderer>();
				// Only the first renderer that is found is used.
				foreach(var mr in meshRenderers){
					this.cachedRenderer = mr;
					break;
				}
			}
			return cachedRenderer;
		}
	}

	// Use this for initialization
	void Start () {
		// Runs one update straight away so the shadow is sized and placed before the first frame.
		Update();
	}
	
	// Update is called once per frame
	void Update () {
		if(null != Owner && null != Root && null != Renderer)
		{
			Bounds b = Renderer.bounds;
			if (Ortho)
			{
				CachedTransform.localEulerAngles = new Vector3(320, 180, 0);
				// Example: extents (0.5, 1, 0.5) with the root's local y at 0 gives (20, 40, 20).
				// Since x is not greater than z, x becomes 160 and z stays 20.
				Vector3 v = b.extents / (Root.localPosition.y + 1) * 40;
				if (v.x > v.z)
				{
					v.x *= 4;
					v.z *= 2;
				}
				else
				{
					v.x *= 8;
					v.z *= 1;
				}
				CachedTransform.localScale = v;
				
				// Move to hell if we are in the air
				if (Root.localPosition.y < 0)
				{
					// The shadow is not disabled, only moved far below the scene.
					CachedTransform.position = new Vector3(0, -100, 0);
				}
				else
				{
					CachedTransform.position = new Vector3(Root.position.x, Owner.position.y, Root.position.z);
				}
			}
			else
			{
				// A higher root gives a smaller shadow. For example, extents of 0.5 with the
				// root's local y at 2 gives 0.5 / 1.5 * 40, which is about 13.3.
				CachedTransform.localScale = b.extents / (Root.localPosition.y * 0.25f + 1) * 40;
			
				// Move to hell if we are in the air
				if (Root.localPosition.y < 0)
				{
					CachedTransform.position = new Vector3(0, -100, 0);
				}
				else
				{
					// Placed 0.05 above the owner's height, which the ortho branch does not do.
					CachedTransform.position = new Vector3(Root.position.x, Owner.position.y + 0.05f, Root.position.z);
				}
			}
		}
		else
		{
			// Removes the whole shadow object once any of its required references is missing.
			Destroy(gameObject);
		}
	}
}
