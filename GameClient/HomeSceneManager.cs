/*
 * Builds and animates the buildings in the home scene. It loads a leveled building prefab from
 * Resources into the container for its type, applies a matching lightmap and records each model in
 * ObjectsLoaded, keyed by type. Start registers the static instance and the camera, subscribes to
 * Account events, loads the castle and then raises OnSceneLoaded. Level changes go through
 * UpgradeModel, which collapses the old model, swaps in the new one through SetModel and grows it
 * back before raising OnUpgradeCompleted. Gift chests are dropped one at a time into their own
 * container and tracked by the static ActiveGiftChest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;
using UnityEngine.EventSystems;

public class HomeSceneManager : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Pairs a spawned model with the type key and level it was loaded for, so UpgradeModel can
    /// skip a reload at the same level.
    /// </summary>
    public class SceneObject
    {
        public GameObject Obj;
        public string Type;
        public int Level;

        public SceneObject(string type, int level, GameObject obj)
        {
            Type = type;
            Level = level;
            Obj = obj;
        }
    }

    #endregion
    #region Serialized Fields

    public Transform CastleContainer;
    public Transform BarracksContainer;
    public Transform WorkshopContainer;
    public Transform GoldmineContainer;
    public Transform AllianceContainer;
    public Transform ShopContainer;
    public Transform GiftChestContainer;

    #endregion
    #region Static Vars

    /// <summary>
    /// Set in Start. Static callers such as DropGiftChest do nothing while it is null.
    /// </summary>
    public static HomeSceneManager ActiveInstance;
    public static Camera ActiveSceneCamera;
    public static iGiftChest ActiveGiftChest;

    private static Dictionary<string, int> OBJECT_ORDER_LUT;

    private static Dictionary<string, int> OBJECT_SIZE_LUT;

    public static event Action OnSceneLoaded;
    public static event Action OnTutorialUpgradeCompleted;
    public static event Action<string> OnUpgradeCompleted;
    public static event Action OnUpgradeAllCompleted;

    #endregion
    #region MonoBehaviour

    public static bool TutorialOverride = false;

    [HideInInspector]
    public Dictionary<string, SceneObject> ObjectsLoaded = new Dictionary<string, SceneObject>();

    /// <summary>
    /// Runs as a Unity coroutine. Pointer click events only reach the 3D buildings through a
    /// PhysicsRaycaster on the camera, so one is added if it is missing.
    /// </summary>
    private IEnumerator Start()
    {
        ActiveInstance = this;
        ActiveSceneCamera = GetComponentInChildren<Camera>();

        if (ActiveSceneCamera != null)
        {
            var raycaster = ActiveSceneCamera.GetComponent<PhysicsRaycaster>();
            if (raycaster == null)
            {
                ActiveSceneCamera.gameObject.AddComponent<PhysicsRaycaster>();
            }
        }

        Account.CastleLevelModified += OnCastleLevelModified;
        Account.PendingGiftChestsReceived += PendingGiftChestsReceived;
        Account.PendingGiftChestReceived += PendingGiftChestReceived;
        // Called once directly so that a chest already pending before the scene loaded is dropped
        // without waiting for an event.
        PendingGiftChestsReceived();

        if (TutorialOverride)
        {
            // The flag is consumed here, so only one scene load shows the level 0 castle. The
            // tutorial path also waits an extra 0.1 s.
            TutorialOverride = false;
            SetModel("castle", 0);
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            SetModel("castle", Account.CastleLevel);
        }

        // Listeners hear OnSceneLoaded 0.1 s after the model is placed, or 0.2 s on the tutorial
        // path.
        yield return new WaitForSeconds(0.1f);

        if (OnSceneLoaded != null)
        {
            OnSceneLoaded();
        }
    }

    /// <summary>
    /// Unsubscribes the same three static Account handlers so that Account events no longer call
    /// this destroyed manager.
    /// </summary>
    private void OnDestroy()
    {
        Account.CastleLevelModified -= OnCastleLevelModified;
        Account.PendingGiftChestsReceived -= PendingGiftChestsReceived;
        Account.PendingGiftChestReceived -= PendingGiftChestReceived;
    }

    #endregion
    #region API

    private void OnCastleLevelModified()
    {
        UpgradeAll();
    }

    /// <summary>
    /// Punches the container rather than the model, so the bounce works whether or not a model is
    /// loaded. Unknown types are ignored.
    /// </summary>
    public void BounceObject(string type)
    {
        var targetTransform = GetContainerForType(type);
        if (targetTransform == null)
        {
            return;
        }

        LeanTween.punchScale(targetTransform.gameObject, 0.05f, 1);
    }

    /// <summary>
    /// Destroys every spawned model and empties the map, which lets SetModel load each type afresh.
    /// </summary>
    public void UnloadAll()
    {
        foreach (var obj in ObjectsLoaded.Values)
        {
            if (obj.Obj != null)
            {
                Destroy(obj.Obj);
            }
        }

        ObjectsLoaded.Clear();
    }

    public void UpgradeAll()
    {
        StartCoroutine(UpgradeAll_Routine());
    }

    #endregion
    #region Progress

    /// <summary>
    /// Only the castle is upgraded. OnUpgradeAllCompleted fires once that routine ends, including
    /// when it returns early because the level is unchanged.
    /// </summary>
    private IEnumerator UpgradeAll_Routine()
    {
        yield return StartCoroutine(UpgradeModel("castle", Account.CastleLevel));

        if (OnUpgradeAllCompleted != null)
        {
            OnUpgradeAllCompleted();
        }
    }

    /// <summary>
    /// Returns with no event when the loaded level already equals the requested one. Otherwise it
    /// squashes the container's y scale to 0.001 over 0.25 s and destroys the old model at 0.3 s,
    /// just after that tween. The new model then grows back to the cached scale with an
    /// overshooting ease. On a first load, with no entry for the type, the squash is skipped and
    /// the model only grows in.
    /// </summary>
    private IEnumerator UpgradeModel(string type, int level)
    {
        Transform container = GetContainerForType(type);
        if (container == null)
        {
            Debug.LogError(string.Format("Invalid Container Type [{0}]", type));
            yield break;
        }

        // The scale is copied before any tween so that the final grow returns to the container's
        // resting size.
        Vector3 cachedScale = new Vector3(container.localScale.x, container.localScale.y, container.localScale.z);

        if (ObjectsLoaded.ContainsKey(type) && ObjectsLoaded[type] != null)
        {
            var so = ObjectsLoaded[type];
            if (so.Level == level)
            {
                yield break;
            }

            DisplayUtils.AttachParticle("MM_BuildingUnload", container, false);

            var obj = so.Obj;
            if (obj != null)
            {
                LeanTween.scale(container.gameObject, new Vector3(cachedScale.x, 0.001f, cachedScale.z), 0.25f).setEase(LeanTweenType.easeOutQuad);
                Destroy(obj, 0.3f);
            }

            // Removing the entry before the wait lets SetModel's Add succeed afterwards.
            ObjectsLoaded.Remove(type);

            yield return new WaitForSeconds(0.25f);

            // Another upgrade of this type may have loaded its model during the wait.
            if (ObjectsLoaded.ContainsKey(type))
            {
                yield break;
            }
        }

        SetModel(type, level);

        // The new model starts flat. Waiting one frame before the tween lets it show in that
        // collapsed state first.
        container.localScale = new Vector3(cachedScale.x, 0.001f, cachedScale.z);
        yield return null;

        LeanTween.scale(container.gameObject, cachedScale, 0.25f).setEase(LeanTweenType.easeOutBack);
        DisplayUtils.AttachParticle("MM_BuildingUpgrade", container, false);
        SoundManager.ExecuteSoundEvent("OnBuildingUpgraded");

        yield return new WaitForSeconds(0.3f);

        if (OnUpgradeCompleted != null)
        {
            OnUpgradeCompleted(type);
        }
    }

    #endregion
    #region Object Management

    /// <summary>
    /// Loads "Prefabs/HomeMenu/{type}_{level}", parents it to the type's container with an identity
    /// local transform and records it. If the prefab is missing, it returns null and records
    /// nothing. Dictionary.Add throws if the type is already recorded.
    /// </summary>
    private Transform SetModel(string type, int level)
    {
        var resource = Resources.Load(string.Format("Prefabs/HomeMenu/{0}_{1}", type, level), typeof(GameObject));
        var obj = resource == null ? null : (GameObject)Instantiate(resource);
        if (obj == null)
        {
            Debug.LogError(string.Format("Failed to load {0} Model for Level {1}", type, level));
            return null;
        }

        Transform t = obj.transform;
        t.SetParent(GetContainerForType(type));

        t.localPosition = Vector3.zero;
        t.localEulerAngles = Vector3.zero;
        t.localScale = Vector3.one;

        // Level 0, and types without a layer (goldmine gets -1), skip lightmaps. For example,
        // castle at level 2 maps to index 3 and loads the texture for "castle_2".
        int lightmapIndex = level == 0 ? 0 : GetLightmapLayerForType(type);
        if (lightmapIndex > 0)
        {
            LoadLightmapForModel(obj, string.Format("{0}_{1}", type, level), lightmapIndex);
        }

        ObjectsLoaded.Add(type, new SceneObject(type, level, obj));
        return t;
    }

    private Transform GetContainerForType(string type)
    {
        switch (type)
        {
            case "alliance": return AllianceContainer;
            case "barracks": return BarracksContainer;
            case "castle": return CastleContainer;
            case "workshop": return WorkshopContainer;
            case "goldmine": return GoldmineContainer;
            case "shop": return ShopContainer;
            default: return null;
        }
    }

    #endregion
    #region Lightmapping

    /// <summary>
    /// Puts the far lightmap into slot index of the global lightmap array, padding with empty
    /// LightmapData until that slot exists. For example, index 3 with two loaded entries adds two
    /// blanks and then fills slot 3. If the texture is missing, only the lightmap mode is changed.
    /// </summary>
    private void LoadLightmapForModel(GameObject o, string name, int index)
    {
        LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;

        var data = new LightmapData();

        string lightmapFarPath = string.Format("Prefabs/HomeMenu/lightmaps/{0}_light", name);
        data.lightmapFar = Resources.Load(lightmapFarPath, typeof(Texture2D)) as Texture2D;

        if (data.lightmapFar == null)
        {
            return;
        }

        var loadedLightmaps = LightmapSettings.lightmaps.ToList();
        if (loadedLightmaps == null)
        {
            loadedLightmaps = new List<LightmapData>();
        }

        while (loadedLightmaps.Count <= index)
        {
            loadedLightmaps.Add(new LightmapData());
        }

        loadedLightmaps[index] = data;
        LightmapSettings.lightmaps = loadedLightmaps.ToArray();
    }

    private int GetLightmapLayerForType(string type)
    {
        switch (type)
        {
            case "alliance": return 1;
            case "barracks": return 2;
            case "castle": return 3;
            case "shop": return 4;
            case "workshop": return 5;
            default: return -1;
        }
    }

    #endregion
    #region Gift Chest

    /// <summary>
    /// Only one chest is shown at a time, so further pending chests wait while ActiveGiftChest is
    /// set. The chest dropped is the first key in the dictionary's enumeration order.
    /// </summary>
    private void PendingGiftChestsReceived()
    {
        if (Account.GiftChests == null || Account.GiftChests.Count == 0)
        {
            return;
        }

        if (ActiveGiftChest != null)
        {
            return;
        }

        DropGiftChest(Account.GiftChests.Keys.ToList()[0]);
    }

    private void PendingGiftChestReceived(DailyGiftItem chest)
    {
        PendingGiftChestsReceived();
    }

    /// <summary>
    /// Static, so callers can drop a chest without holding a manager reference. A live
    /// ActiveInstance is still required, and the chest id is stored on the spawned prefab's
    /// iGiftChest component.
    /// </summary>
    public static void DropGiftChest(long chestId)
    {
        if (ActiveInstance == null)
        {
            return;
        }

        var obj = (GameObject)Instantiate(Resources.Load("Prefabs/HomeMenu/giftchest", typeof(GameObject)));
        if (obj == null)
        {
            Debug.LogError("Failed to load giftchest");
            return;
        }

        Transform t = obj.transform;
        t.SetParent(ActiveInstance.GiftChestContainer);

        t.localPosition = Vector3.zero;
        t.localEulerAngles = Vector3.zero;
        t.localScale = Vector3.one;

        ActiveGiftChest = obj.GetComponent<iGiftChest>();
        ActiveGiftChest.chestId = chestId;
    }

    #endregion
    #region Tutorial

    public void TutorialUpgrade()
    {
        StartCoroutine(TutorialUpgrade_Routine());
    }

    /// <summary>
    /// Always targets castle level 1, whatever the account's level, and then raises
    /// OnTutorialUpgradeCompleted.
    /// </summary>
    private IEnumerator TutorialUpgrade_Routine()
    {
        yield return StartCoroutine(UpgradeModel("castle", 1));

        if (OnTutorialUpgradeCompleted != null)
        {
            OnTutorialUpgradeCompleted();
        }
    }

    #endregion
}
