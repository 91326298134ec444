/*
 * Base class for UI screens, plus a static registry that shows and removes screens by integer id.
 * DisplayUI takes the next id from _gmID and asks the display manager to queue the named UI.
 * ActiveUIs maps ids to live instances and is only read here. Subclasses override Init, OnClose,
 * OnEnterFrame and the button hooks. OnDestroy calls OnClose and then fires the one-shot
 * CloseNotificationEvent, and UpdatePump runs registered handlers once on the next played frame.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client;
using UnityEngine;

[ExecuteInEditMode]
public class iManager : MonoBehaviour
{
    /// <summary>
    /// Updated by the base Init, so it reflects only screens whose Init calls base.Init.
    /// </summary>
    public static iManager LastActivated;
    /// <summary>
    /// Incremented before each use, so the first DisplayUI returns 1 and later calls return 2, 3
    /// and so on.
    /// </summary>
    public static Int32 _gmID = 0;
    public static Dictionary<Int32, iManager> ActiveUIs = new Dictionary<Int32, iManager>();
    public static Dictionary<String, GameObject> UIPrefabCache = new Dictionary<string, GameObject>();

    [HideInInspector]
    public Int32 _mID;

    [HideInInspector]
    public Boolean _enqueued = false;
    [HideInInspector]
    public Boolean _ignoreNextUnload = false; // if true, don't let NGUI remove this object during UI switching

    public event Action UpdatePump;
    public Action CloseNotificationEvent;

    /// <summary>
    /// Defaults to depth 0 and clears all existing UI first.
    /// </summary>
    public static int DisplayUI(string name)
    {
        return DisplayUI(name, 0.0f, true);
    }

    /// <summary>
    /// Unlike the name-only overload, this one keeps existing UI.
    /// </summary>
    public static int DisplayUI(string name, float depth)
    {
        return DisplayUI(name, depth, false);
    }

    public static int DisplayUI(string name, bool clearExistingUI)
    {
        return DisplayUI(name, 0.0f, clearExistingUI);
    }

    public static int DisplayUI(string name, float depth, bool clearExistingUI)
    {
        return DisplayUI(name, depth, clearExistingUI, false);
    }

    /// <summary>
    /// The returned id is usable at once, but GetUIById gives null for it until ActiveUIs holds an
    /// entry with that id.
    /// </summary>
    public static int DisplayUI(string name, float depth, bool clearExistingUI, bool enqueueAsModal)
    {
        if (clearExistingUI) ClearAllUI();

        _gmID++;

        iDisplayManager.QueueUI(_gmID, name, depth, enqueueAsModal);

        return _gmID;
    }

    public static iManager GetUIById(int id)
    {
        if (!ActiveUIs.ContainsKey(id)) return null;

        return ActiveUIs[id];
    }

    public static bool RemoveUI(int id)
    {
        return RemoveUI(id, forced: false);
    }

    /// <summary>
    /// Returns false and does nothing when the id isn't in ActiveUIs; otherwise the display manager
    /// removes it, with forced passed through.
    /// </summary>
    public static bool RemoveUI(int id, bool forced)
    {
        var ui = GetUIById(id);
        if (ui == null) return false;

        iDisplayManager.ins.RemoveUI(id, forced);
        return true;
    }

    public static void ClearAllUI()
    {
        // Ids are copied into a separate dictionary first so ActiveUIs may change during removal
        // without breaking the enumeration.
        var activeUICache = new Dictionary<int, iManager>();
        foreach (int ui in ActiveUIs.Keys)
        {
            activeUICache.Add(ui, ActiveUIs[ui]);
        }

        foreach (int id in activeUICache.Keys)
        {
            RemoveUI(id);
        }
    }

    /// <summary>
    /// Works like ClearAllUI(), but every removal is forced.
    /// </summary>
    public static void ClearAllUI(Boolean forceCloseAll)
    {
        var activeUICache = new Dictionary<Int32, iManager>();

        foreach (Int32 ui in ActiveUIs.Keys)
        {
            activeUICache.Add(ui, ActiveUIs[ui]);
        }

        foreach (Int32 id in activeUICache.Keys)
        {
            RemoveUI(id, forced: true);
        }
    }

    private void OnEnable()
    {
    }

    public virtual void Init()
    {
        LastActivated = this;
    }

    private void OnDestroy()
    {
        // OnClose runs before the close notification, and the notification is then cleared, so it
        // fires at most once per instance.
        OnClose();

        var closeAction = CloseNotificationEvent;

        // we notify manually becuase NGUI destroys game objects a bit
        // late and creates problems when a new UI is being shown
        if (closeAction != null)
        {
            closeAction();
        }

        CloseNotificationEvent = null;
    }

    /// <summary>
    /// Called when very old content needs to be unloaded.
    /// </summary>
    public virtual void OnCleanup()
    {
        // Do Nothing in base
    }

    public virtual void OnClose()
    {
        UpdatePump = null;
    }

    public void Update()
    {
        // ExecuteInEditMode makes Update run in the editor too; this check confines the pump and
        // OnEnterFrame to play mode.
        if (!Application.isPlaying)
        {
            return;
        }

        // All queued handlers run together and the whole event is then cleared, so a handler that
        // registers itself again during its call is dropped by that clear.
        var updateAction = UpdatePump;

        if (updateAction != null)
        {
            updateAction();
            UpdatePump = null;
        }

        OnEnterFrame();
    }

    public virtual void OnEnterFrame()
    {
    }

    /// <summary>
    /// Registering the same delegate twice before the next frame still runs it only once.
    /// </summary>
    public void RegisterEventPump(System.Action prospectiveHandler)
    {
        bool isFound = false;

        // Need to verify that the passed in event handler isn't already registered since
        // there is no way to query the event if it contains a certain delegate that can
        // be passed into this delegate.
        if (null != UpdatePump)
        {
            foreach (System.Action eventHandler in UpdatePump.GetInvocationList())
            {
                if (eventHandler == prospectiveHandler)
                {
                    isFound = true;
                    break;
                }
            }
        }

        if (!isFound)
        {
            UpdatePump += prospectiveHandler;
        }
    }

    public enum iCLASS
    {
        iButton,
        iSelectableButton

    }

    public virtual void ButtonPressed(iButton button)
    {
    }

    public virtual void ButtonReleased(iButton button)
    {
    }

    public virtual void ButtonContextPressed(iButton button)
    {
    }

    public virtual void ButtonContextReleased(iButton button)
    {
    }

    /// <summary>
    /// Holds the arguments of one DisplayUI call together with its id.
    /// </summary>
    public class CachedUIState
    {
        public String Name;
        public Single Depth;
        public Int32 Id;
        public Boolean ClearExistingUI;
        public Boolean EnqueueAsModal;

        public CachedUIState(String name, Single depth, Int32 id, Boolean clearExistingUI, bool enqueueAsModal)
        {
            Name = name;
            Depth = depth;
            Id = id;
            ClearExistingUI = clearExistingUI;
            EnqueueAsModal = enqueueAsModal;
        }
    }
}
