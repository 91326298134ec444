using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base for tappable map nodes (MSO_*). Id names what the node stands for (a mission, a raid
/// encounter, a map chest) and is set on the prefab. A single static lastTapped is shared by all
/// nodes: a second click on the same node is a double tap, and a click on another node starts a
/// fresh tap there.
/// </summary>
public abstract class MapSceneObject : MonoBehaviour, IPointerClickHandler
{
    #region Properties
    public int Id;

    protected Transform cachedTransform;

    /// <summary>
    /// While set, clicks on this node are ignored, e.g. during its unlock reveal.
    /// </summary>
    protected bool ignoreInputs;
    #endregion
    #region Private Properties
    private static MapSceneObject lastTapped;
    #endregion
    #region MonoBehaviour

    private void Start()
    {
        cachedTransform = this.transform;
        OnLoad();
    }

    private void OnDestroy()
    {
        if (lastTapped == this)
        {
            lastTapped = null;
        }

        OnUnload();
    }

    #endregion
    #region Overridables

    /// <summary>
    /// Runs once from Start, after cachedTransform is set.
    /// </summary>
    protected virtual void OnLoad()
    {
    }

    /// <summary>
    /// Runs when the node is destroyed, e.g. when the map unloads.
    /// </summary>
    protected virtual void OnUnload()
    {
    }

    protected virtual void OnTap()
    {
    }

    protected virtual void OnDoubleTap()
    {
    }

    #endregion
    #region IPointerClickHandler

    /// <summary>
    /// Any click hides the open context menu first. After a double tap the selection clears, so a
    /// third click counts as a fresh tap.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (ignoreInputs)
        {
            return;
        }

        MapObjectContextMenu.Hide();
        if (lastTapped == this)
        {
            lastTapped = null;
            OnDoubleTap();
        }
        else
        {
            lastTapped = this;
            OnTap();
        }
    }

    #endregion
}
