/*
 * Manages the lifetime and stacking of UI menu prefabs. Display loads a menu prefab from Resources
 * by name, parents it under a shared "UI" root and, for single-instance menus, closes the other
 * copies. Start adds the menu to the static ActiveMenus list, re-sorts every menu's canvas and may
 * turn off gesture recognizers. OnDestroy undoes this: it removes the menu, raises OnMenuClosed,
 * works out the gesture state again and unloads sprite modules that no remaining menu lists.
 * ActiveMenus, GesturesEnabled and the UI root are static and shared by all menus.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base class for handling UI Menus. 
/// </summary>
public class UI_Menu : MonoBehaviour {
    #region Public Variables
    /// <summary>
    /// Sprite modules this menu needs; when it is destroyed, each one that no other active menu
    /// lists is unloaded through SpriteMap.UnloadSpriteModule.
    /// </summary>
    public string[] RequiredSpriteModules;
    public bool disableGestures;
    public bool alwaysOnTop;
    public bool pauseGame;
    public bool indestructible;
    /// <summary>
    /// When true, Display closes every other object of this menu's type after creating a new one.
    /// </summary>
    public bool singleInstance = true;
    public bool dontDestroyOnLoad = true;
    #endregion

    #region Protected Variables
    protected Dictionary<UI_Menu, bool> enabledMenus = new Dictionary<UI_Menu, bool>();
    /// <summary>
    /// Shared by all menus: filled in Start and emptied in OnDestroy; its order sets the stacking
    /// in OrganizeMenus and which menu Find returns.
    /// </summary>
    protected static List<UI_Menu> ActiveMenus = new List<UI_Menu>();

    /// <summary>
    /// Debug menus are sorted into the last group, above even alwaysOnTop menus.
    /// </summary>
    protected bool isDebugMenu;
    #endregion

    #region Editor Variables
    [HideInInspector]
    public bool isActive;
    #endregion

    #region Private Variables
    /// <summary>
    /// Set on application quit so OnDestroy skips its cleanup while Unity tears everything down.
    /// </summary>
    protected bool isShuttingDown;
    private Transform _cachedTransform;
    #endregion

    #region Static Members
    private static Transform _uiContainer;
    /// <summary>
    /// True only while no active menu has disableGestures; it is worked out again each time a menu
    /// is destroyed.
    /// </summary>
    public static bool GesturesEnabled = true;
    #endregion

    #region Events
    public event Action<UI_Menu> OnMenuClosed;
    #endregion

    #region Getters
    protected Transform CachedTransform {
        get {
            if (_cachedTransform == null) {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }
    #endregion

    #region Unity Callbacks
    protected virtual void Awake() {
        if (dontDestroyOnLoad) {
            DontDestroyOnLoad(gameObject);
        }

        // The analytics event is logged only once an auth config exists and the account guid is
        // not empty.
        if (AuthManager.AuthConfig != null && AuthManager.accountGuid != Guid.Empty) {
            Analytics.LogEvent("Menu", "Entered", gameObject.name, 0);
        }
    }

    protected virtual void Start() {
        // Registration happens in Start, which Unity runs after Instantiate returns, so a menu
        // that was just displayed is not yet in ActiveMenus or visible to Find.
        ActiveMenus.Add(this);

        OrganizeMenus();

        // Force GC collection.
        GC.Collect();
        Resources.UnloadUnusedAssets();

        if (disableGestures) {
            // Disable any gestures while this menu is present.
            GesturesEnabled = false;

            // Recognizers are only disabled here; OnDestroy turns them back on once no remaining
            // menu asks for this.
            foreach (DragRecognizer recognizer in FindObjectsOfType<DragRecognizer>()) {
                recognizer.enabled = false;
            }
            foreach (PinchRecognizer recognizer in FindObjectsOfType<PinchRecognizer>()) {
                recognizer.enabled = false;
            }
            foreach (SwipeRecognizer recognizer in FindObjectsOfType<SwipeRecognizer>()) {
                recognizer.enabled = false;
            }
        }

        isActive = true;
    }

    protected virtual void Update() {

    }

    protected virtual void OnEnable() {
    }

    protected virtual void OnDisable() {
    }

    protected virtual void OnDestroy() {
        if (isShuttingDown) {
            return;
        }

        // Removing this menu first keeps its own flags and modules out of the checks below.
        ActiveMenus.Remove(this);

        if (OnMenuClosed != null) {
            OnMenuClosed(this);
        }

        // Manage a darn-near overly complex gestures system.
        GesturesEnabled = true;
        // Example: two open menus both set disableGestures; closing one leaves the flag false
        // because the other is still listed.
        foreach (UI_Menu menu in ActiveMenus) {
            if (menu.disableGestures) {
                GesturesEnabled = false;
            }
        }

        // Unload modules.
        if(RequiredSpriteModules != null && RequiredSpriteModules.Length > 0) {
            // Example: menus A and B both list one module; closing A keeps it loaded, and closing
            // B afterwards unloads it.
            foreach (string module in RequiredSpriteModules) {
                bool needed = false;
                foreach (UI_Menu menu in ActiveMenus) {
                    // The current active menu still needs this module.
                    if (menu.RequiredSpriteModules != null && menu.RequiredSpriteModules.Contains(module)) {
                        needed = true;
                        break;
                    }
                }

                if (!needed) {
                    // N-O-P-E. NOPE out of here, and don't forget to bring the module with you!
                    SpriteMap.UnloadSpriteModule(module, true);
                }
            }
        }

        if (GesturesEnabled) {
            foreach (DragRecognizer recognizer in FindObjectsOfType<DragRecognizer>()) {
                recognizer.enabled = true;
            }
            foreach (SwipeRecognizer recognizer in FindObjectsOfType<SwipeRecognizer>()) {
                recognizer.enabled = true;
            }
            foreach (PinchRecognizer recognizer in FindObjectsOfType<PinchRecognizer>()) {
                recognizer.enabled = true;
            }
        }

        // Force GC collection.
        GC.Collect();
    }

    protected virtual void OnApplicationQuit() {
        isShuttingDown = true;
    }
    #endregion

    #region Public Methods
    public virtual void Close() {
        // Unity's bool check on this is false once the object is destroyed, so a repeated Close
        // skips Destroy but still clears isActive.
        if (this) {
            Destroy(gameObject);
        }
        isActive = false;
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// GetComponentsInChildren returns obj's own transform and all descendants; the parent test
    /// keeps only direct children, which leaves out obj itself.
    /// </summary>
    protected List<Transform> GetImmediateChildren(GameObject obj, bool includeInactive = false) {
        List<Transform> list = new List<Transform>();

        Transform parent = obj.transform;

        foreach (Transform child in obj.GetComponentsInChildren<Transform>(includeInactive)) {
            if (child.parent == parent) {
                list.Add(child);
            }
        }
        return list;
    }

    protected void DestroyImmediateChildren(GameObject obj, bool includeInactive = false) {
        List<Transform> list = GetImmediateChildren(obj, includeInactive);
        foreach (Transform child in list) {
            // Destroy takes effect at the end of the frame, so the children remain in the
            // hierarchy until then.
            Destroy(child.gameObject);
        }
    }

    protected void DestroyImmediateChildren(GameObject obj, List<GameObject> ignoreList, bool includeInactive = false) {
        List<Transform> list = GetImmediateChildren(obj, includeInactive);
        foreach (Transform child in list) {
            // A null ignoreList destroys every direct child; otherwise children are matched
            // against the list by object identity.
            if (ignoreList != null) {
                bool foundMatch = false;
                foreach (GameObject ignore in ignoreList) {
                    if (ignore == child.gameObject) {
                        foundMatch = true;
                        break;
                    }
                }
                if (foundMatch) {
                    continue;
                }
            }
            Destroy(child.gameObject);
        }
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// Three passes give normal menus the lowest sorting orders, then alwaysOnTop, then debug
    /// menus, each group in ActiveMenus order. Example: [A normal, B alwaysOnTop, C normal] gives
    /// A=1, C=2, B=3, and the sibling order matches. Each menu needs a Canvas component.
    /// </summary>
    private static void OrganizeMenus() {
        int order = 0;
        foreach (UI_Menu menu in ActiveMenus) {
            if (!menu.alwaysOnTop && !menu.isDebugMenu) {
                order++;
                menu.CachedTransform.SetAsLastSibling();
                menu.GetComponent<Canvas>().sortingOrder = order;
            }
        }
        foreach (UI_Menu menu in ActiveMenus) {
            if (menu.alwaysOnTop && !menu.isDebugMenu) {
                order++;
                menu.CachedTransform.SetAsLastSibling();
                menu.GetComponent<Canvas>().sortingOrder = order;
            }
        }
        foreach (UI_Menu menu in ActiveMenus) {
            if (menu.isDebugMenu) {
                order++;
                menu.CachedTransform.SetAsLastSibling();
                menu.GetComponent<Canvas>().sortingOrder = order;
            }
        }
    }

    /// <summary>
    /// Creates a menu based on string input.
    /// </summary>
    /// <param name="menuName">The NAME of the menu WITHOUT the namespace included.</param>
    public static UI_Menu Display(string menuName, bool destroyOthers = false) {
        try {
            if (destroyOthers) {
                // Destroy other menus.
                ClearAll();
            }

            // Any failure, such as a missing prefab or a prefab without a UI_Menu, lands in the
            // catch, gets logged and returns null.
            GameObject menuObject = Resources.Load<GameObject>("UI/Prefabs/Menus/" + menuName);
            GameObject obj = Instantiate(menuObject);
            obj.transform.SetParent(UIContainer, true);
            UI_Menu menu = obj.GetComponent<UI_Menu>();

            if (menu.singleInstance) {
                // Destroy other menus of the same type.
                Type type = menu.GetType();
                // FindObjectsOfType also returns instances of subclasses, and Close is called
                // without checking indestructible.
                foreach (UI_Menu other in FindObjectsOfType(type)) {
                    if (other == menu) {
                        continue;
                    }
                    other.Close();
                }
            }

            return menu;
        }
        catch (Exception e) {
            Debug.LogError("Cannot create Menu: " + menuName);
            Debug.LogException(e);
            return null;
        }
    }
    public static T Display<T>(string menuName, bool destroyOthers = false) where T : UI_Menu {
        // Returns null if the created menu is not a T.
        return Display(menuName, destroyOthers) as T;
    }
    public static T Display<T>(bool destroyOthers = false) where T : UI_Menu {
        // The prefab name is the string that typeof(T).ToString() gives, so the prefab file must
        // match that string.
        return Display(typeof(T).ToString(), destroyOthers) as T;
    }

    /// <summary>
    /// Returns the first match in ActiveMenus order, including subclasses of T; null if none.
    /// </summary>
    public static T Find<T>() where T : UI_Menu {
        foreach (UI_Menu menu in ActiveMenus) {
            if (menu is T) {
                return menu as T;
            }
        }
        return null;
    }
    #endregion

    #region Misc. Static Methods
    public static void ClearAll() {
        // Close only schedules destruction, and the removal from ActiveMenus happens later in
        // OnDestroy, so the list is not changed during this loop.
        foreach (UI_Menu menu in ActiveMenus) {
            if (menu.indestructible) {
                continue;
            }
            menu.Close();
        }
    }
    #endregion

    #region Static Getters
    /// <summary>
    /// Creates the persistent "UI" root on first use and registers it with ManagerInit; it is
    /// created again if Unity has destroyed it.
    /// </summary>
    private static Transform UIContainer {
        get {
            if (_uiContainer == null) {
                GameObject uiContainer = new GameObject("UI");
                DontDestroyOnLoad(uiContainer);
                _uiContainer = uiContainer.transform;
                ManagerInit.AddChild(_uiContainer);
            }
            return _uiContainer;
        }
    }
    #endregion
}
