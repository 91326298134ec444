/*
 * Base class for tappable home-scene objects. It caches the model's renderer and a per-object copy
 * of its material, and runs OnInit only once. It turns pointer clicks into OnTap, OnDoubleTap and
 * OnTapDismissed calls for subclasses. The static lastTapped, shared by all instances, holds the
 * current selection: tapping one object dismisses the previous one, and tapping the same object
 * again counts as a double tap.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TorlaNex.MightAndMayhem.Client.Models;

public class HomeSceneObject : MonoBehaviour, IPointerClickHandler
{
    #region Properties
    protected Transform cachedTransform;

    /// <summary>
    /// Lazily finds the first child MeshRenderer whose GameObject is named "obj". If none exists,
    /// it stays null and the search runs again on every access.
    /// </summary>
    protected MeshRenderer cachedRenderer
    {
        get
        {
            if(_cachedRenderer == null)
            {
                foreach(var r in GetComponentsInChildren<MeshRenderer>())
                {
                    if(r.gameObject.name == "obj")
                    {
                        _cachedRenderer = r;
                        break;
                    }
                }
            }

            return _cachedRenderer;
        }
    }

    /// <summary>
    /// On first use, assigns a copy of the renderer's material, so glow color changes affect only
    /// this object.
    /// </summary>
    protected Material cachedMaterial
    {
        get
        {
            if(cachedRenderer == null)
            {
                return null;
            }

            if(_cachedMaterial == null)
            {
                cachedRenderer.material = Instantiate(cachedRenderer.material);
                _cachedMaterial = cachedRenderer.material;
            }

            return _cachedMaterial;
        }
    }
    #endregion
    #region Private Properties
    private bool hasInitialized;

    private static HomeSceneObject lastTapped;
    private GameObject fx;

    private MeshRenderer _cachedRenderer;
    private Material _cachedMaterial;
    #endregion
    #region Static Properties

    public static bool ObjectsDisabled = false;

    #endregion
    #region MonoBehaviour

    private void Start()
    {
        cachedTransform = this.transform;

        if (!hasInitialized)
        {
            InitReady();
        }
    }

    private void OnDestroy()
    {
        OnUnload();
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// Does nothing before Start has cached the transform, because Start then runs the
    /// initialization itself. hasInitialized keeps OnInit to a single call either way.
    /// </summary>
    public void Init()
    {
        if(cachedTransform == null)
        {
            return;
        }

        if (!hasInitialized)
        {
            InitReady();
        }
    }

    private void InitReady()
    {
        hasInitialized = true;
        OnInit();
    }

    /// <summary>
    /// Sets the shader's _GlowColor and attaches a selection particle half a unit above the object.
    /// RemoveGlow destroys only the particle, while OnTapDismissed resets the color to black.
    /// </summary>
    public void ApplyGlow()
    {
        if (cachedMaterial != null)
        {
            cachedMaterial.SetColor("_GlowColor", MathUtils.rgbToColor(50, 45, 25));
        }

        if (cachedTransform != null)
        {
            Transform t = DisplayUtils.AttachParticle("MM_SelectedBuilding", cachedTransform, false);
            t.localPosition = Vector3.up * 0.5f;

            fx = t.gameObject;
        }
    }

    public void RemoveGlow()
    {
        if (fx != null)
        {
            Destroy(fx);
        }
    }

    #endregion
    #region Protected Methods

    /// <summary>
    /// Clears the selection without a double tap, and only when this object is the one selected.
    /// </summary>
    protected void Deselect()
    {
        if (lastTapped == this)
        {
            lastTapped = null;
            OnTapDismissed();
        }
    }

    #endregion
    #region Overridables
    
    protected virtual void OnInit()
    {
    }

    protected virtual void OnUnload()
    {
    }

    protected virtual void OnTap()
    {
    }

    protected virtual void OnDoubleTap()
    {
    }


    protected virtual void OnTapDismissed()
    {
        if (cachedMaterial != null)
        {
            cachedMaterial.SetColor("_GlowColor", Color.black);
        }
    }

    #endregion
    #region IPointerClickHandler

    /// <summary>
    /// A double tap has no timing window: any repeat click on the selected object calls
    /// OnDoubleTap, then clears the selection and dismisses it.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        MapObjectContextMenu.Hide();
        if (lastTapped == this)
        {
            OnDoubleTap();
            lastTapped = null;
            OnTapDismissed();
        }
        else
        {
            if (lastTapped != null)
            {
                lastTapped.OnTapDismissed();
            }

            OnTap();
            lastTapped = this;
        }
    }

    #endregion

    #region Static

    /// <summary>
    /// Lets outside code hide the context menu and clear the shared selection without a reference
    /// to the tapped object.
    /// </summary>
    public static void DismissAll()
    {
        MapObjectContextMenu.Hide();

        if (lastTapped != null)
        {
            lastTapped.OnTapDismissed();
            lastTapped = null;
        }
    }

    #endregion
}
