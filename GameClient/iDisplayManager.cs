using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds and removes the NGUI screens that iManager.DisplayUI asks for. A screen is queued under
/// its id and built on the next frame from its prefab, Resources "UI/Screens/{name}": the copy is
/// put under the UI camera with its z set to the requested depth (more negative is nearer the
/// camera, so drawn on top), added to iManager.ActiveUIs, given its id and initialised. Screens
/// queued as modal are shown one at a time in the order asked; the next one waits until the open
/// one is removed.
/// </summary>
public class iDisplayManager : MonoBehaviour
{
    public const string PrefabPath = "UI/Screens/";

    private static iDisplayManager _ins;

    private readonly List<iManager.CachedUIState> pendingUIs = new List<iManager.CachedUIState>();

    private GameObject _rootCamera;

    /// <summary>
    /// The manager, made on first use on its own object that survives scene loads.
    /// </summary>
    public static iDisplayManager ins
    {
        get
        {
            if (_ins == null)
            {
                GameObject obj = new GameObject("iDisplayManager");
                DontDestroyOnLoad(obj);
                _ins = obj.AddComponent<iDisplayManager>();
            }
            return _ins;
        }
    }

    /// <summary>
    /// The camera object the screens are children of.
    /// </summary>
    public static GameObject rootCamera
    {
        get { return ins._rootCamera; }
    }

    public static void QueueUI(int id, string name, float depth, bool modal)
    {
        ins.pendingUIs.Add(new iManager.CachedUIState(name, depth, id, false, modal));
    }

    private void Awake()
    {
        _ins = this;

        _rootCamera = new GameObject("UICamera");
        _rootCamera.layer = LayerMask.NameToLayer("UI");
        _rootCamera.transform.SetParent(transform, false);

        Camera cam = _rootCamera.AddComponent<Camera>();
        cam.orthographic = true;
        cam.cullingMask = 1 << _rootCamera.layer;
    }

    /// <summary>
    /// Builds every queued screen that may show now; a modal waits while another queued modal is
    /// open.
    /// </summary>
    private void Update()
    {
        for (int i = 0; i < pendingUIs.Count; i++)
        {
            iManager.CachedUIState state = pendingUIs[i];
            if (state.EnqueueAsModal && ModalIsOpen())
            {
                continue;
            }

            pendingUIs.RemoveAt(i--);
            CreateUI(state);
        }
    }

    /// <summary>
    /// Removes the screen with this id from ActiveUIs and destroys it. A screen marked
    /// _ignoreNextUnload survives one unforced removal, which clears the mark.
    /// </summary>
    public void RemoveUI(int id, bool forced)
    {
        iManager ui;
        if (!iManager.ActiveUIs.TryGetValue(id, out ui))
        {
            return;
        }

        if (ui != null && ui._ignoreNextUnload && !forced)
        {
            ui._ignoreNextUnload = false;
            return;
        }

        iManager.ActiveUIs.Remove(id);

        if (ui != null)
        {
            Destroy(ui.gameObject);
        }
    }

    private static bool ModalIsOpen()
    {
        foreach (iManager ui in iManager.ActiveUIs.Values)
        {
            if (ui != null && ui._enqueued)
            {
                return true;
            }
        }
        return false;
    }

    private void CreateUI(iManager.CachedUIState state)
    {
        GameObject prefab;
        if (!iManager.UIPrefabCache.TryGetValue(state.Name, out prefab) || prefab == null)
        {
            prefab = Resources.Load(PrefabPath + state.Name, typeof(GameObject)) as GameObject;
            if (prefab == null)
            {
                DisplayUtils.LogError("iDisplayManager.CreateUI : No screen prefab named [" + state.Name + "]");
                return;
            }
            iManager.UIPrefabCache[state.Name] = prefab;
        }

        GameObject obj = Instantiate(prefab);
        obj.name = state.Name;
        obj.transform.SetParent(_rootCamera.transform, false);

        Vector3 position = obj.transform.localPosition;
        position.z = state.Depth;
        obj.transform.localPosition = position;

        iManager ui = obj.GetComponent<iManager>();
        if (ui == null)
        {
            DisplayUtils.LogError("iDisplayManager.CreateUI : Prefab [" + state.Name + "] holds no screen.");
            Destroy(obj);
            return;
        }

        ui._mID = state.Id;
        ui._enqueued = state.EnqueueAsModal;
        iManager.ActiveUIs[state.Id] = ui;
        ui.Init();
    }
}
