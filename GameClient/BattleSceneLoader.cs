using System;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Added at runtime to the BattleManager object by Init; loads the arena scene and owns the
/// containers battle objects are parented under.
/// </summary>
public class BattleSceneLoader : MonoBehaviour
{
    /// Singleton reference
    public static BattleSceneLoader Ins;

    /// Reference to the camera used to render the environment.
    private Camera environmentCamera;

    /// Static Accessor for the camera used to render the environment.
    public static Camera ActiveCamera
    {
        get
        {
            if (Ins == null)
            {
                return null;
            }

            return Ins.environmentCamera;
        }
    }
                
    /// Reference to the CFX Spawn System used to load VFX assets.
    private CFX_SpawnSystem cfx_ss;
    
    /// Reference to the Battle Environment loaded from AssetBundle.
    private GameObject Env;

    /// Reference to the Battle Data that is currently loaded.
    private BattleDataModel BattleData;

    /// Reference to number of CharacterManagers that have finished preloading.
    private int CharactersLoaded;

    /// Reference to total number of CharacterManagers that need to be preloaded.
    private int TotalCharacters;
    
    /// Reference to if the Environment has been fully loaded.
    private bool EnvLoaded;

    /// Reference to true when all assets are finishing preloading.
    private bool AssetsLoaded;

    /// <summary>
    /// Runs only once per loader; a second call while Ins exists is ignored, even with different
    /// battle data. BattleManager.Instance must already exist and hold its character managers.
    /// </summary>
    public static void Init(BattleDataModel _battleData)
    {
        if (Ins != null)
        {
            return;
        }

        GameObject go = BattleManager.Instance.gameObject;
        
        Ins = go.AddComponent<BattleSceneLoader>();
        Ins.CharactersLoaded = 0;
        Ins.BattleData = _battleData;
        // Fixed here, so character managers added after Init are not counted toward the loading
        // check.
        Ins.TotalCharacters = BattleManager.Instance.CharacterManagers.Count;

        Ins.cfx_ss = CFX_SpawnSystem.Instance;

        Ins.StartCoroutine(Ins.init_sequence());
    }

    /// Internal initialization coroutine.
    private IEnumerator init_sequence()
    {
        BattleLoadingScreen.UpdateProgress(0.25f);
        
        // Special Environment for Draft Events
        if (Ins.BattleData.BattleType == BattleTypes.DraftTournament)
        {
            // split up event into 3 environment phases
            int var = 1;
            // More than 3 victories gives phase 2 and more than 11 gives phase 3, so 4 wins gives
            // "_2" and 12 wins gives "_3".
            if (Account.CurrentDraftVictories > 3)
            {
                var = 2;
            }

            if (Account.CurrentDraftVictories > 11)
            {
                var = 3;
            }

            // Swaps the last two characters of the prefab name for the phase suffix, so "Arena_1"
            // becomes "Arena_3". The name must be at least two characters long or Substring
            // throws.
            Ins.BattleData.PrefabName = $"{Ins.BattleData.PrefabName.Substring(0, Ins.BattleData.PrefabName.Length - 2)}_{var}";
        }

        // The scene is added on top of the current one and is not ready in the same frame, so the
        // root object is polled for below.
        SceneManager.LoadScene(Ins.BattleData.PrefabName, LoadSceneMode.Additive);

        var attempts = 0;
        var worldEnv = GameObject.Find(Ins.BattleData.PrefabName);

        // Polls once a second for up to 10 tries, so a missing environment is reported after about
        // 10 seconds.
        while (worldEnv == null && attempts < 10)
        {
            yield return new WaitForSeconds(1f);
            ++attempts;
            worldEnv = GameObject.Find(Ins.BattleData.PrefabName);
        }

        if (worldEnv == null)
        {
            Debug.LogError("BattleManger.OnLoadEnvironmentComplete: Failed to find Environment object in loaded scene.");
        }
        else
        {
            // Moves the environment root under the loader's Environment container so Unload can
            // destroy it with the loader object.
            AddChild(worldEnv.transform, BattleObjectTypes.Environment);
            // Set up Environment.
            Ins.Env = worldEnv;
            Ins.EnvLoaded = true;
        
            if (Ins.Env == null)
            {
                Debug.LogError("BattleManager.BattleStartIn_Sequence : Environment is Null.");
            }

            // Try to find camera in Environment, else use default camera.
            var battleCamera = worldEnv.GetComponentInChildren<BattleCamera>();
                
            // Uses an orbital camera when the environment brings none of its own. Create can still
            // return null; the field of view is then left alone.
            if (battleCamera == null)
            {
                battleCamera = BattleCamera.Create(BattleCamera.CameraTypes.Orbital);
            }

            if (battleCamera != null)
            {
                Ins.environmentCamera = battleCamera.CachedCamera;
            }
                
            // Handle Camera FOV depending on the number of opponent characters.
            if (battleCamera != null && BattleSystem.CurrentBattle != null && BattleSystem.CurrentBattle.BattleData != null)
            {
                var opponentAccount = BattleSystem.CurrentBattle.BattleData.GetOpponentAccount();
                if (opponentAccount != null && opponentAccount.Team != null)
                {
                    var camera = battleCamera.GetComponentInChildren<Camera>();
                    if (camera != null)
                    {
                        // Counts only active opponent characters: more than 3 gives a 70 degree
                        // field of view, otherwise 55.
                        float total = 0;
                        foreach (var c in opponentAccount.Team.Characters)
                        {
                            if (c.IsActive)
                            {
                                total++;
                            }
                        }
                    
                        if (total > 3)
                        {
                            camera.fieldOfView = 70;
                        }
                        else
                        {
                            camera.fieldOfView = 55;
                        }
                    }
                }
            }
                                                            
            // A large flat object placed under the arena, 3000 by 3000 units and 50 units below
            // the root.
            var go = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/BattleDeselector", typeof(GameObject)));

            var tran = go.transform;
            tran.SetParent(Ins.Env.transform);

            tran.localPosition = new Vector3(0, -50, 0);
            tran.localScale = new Vector3(3000, 5, 3000);
            tran.localRotation = Quaternion.identity;

            BattleLoadingScreen.UpdateProgress(0.5f);
            
            // Load Characters.
            foreach (var manager in BattleManager.Instance.CharacterManagers)
            {
                // The count goes up as soon as each load call returns, so the loading check only
                // sees completion if LoadCharacter finishes synchronously.
                BattleManager.LoadCharacter(manager);
                Ins.CharactersLoaded++;
            }

            // Reached only when the environment was found; if it was not, AllAssetsLoaded is never
            // raised.
            Ins.checkAssetLoading();
        }
    }

    /// Static Accessor for an empty GameObject to hold all loaded characters in the scene.
    private static Transform CharacterContainer
    {
        get
        {
            // Each container is made on first use and parented under the loader object, so it is
            // destroyed along with it.
            if (_characterContainer == null)
            {
                _characterContainer = new GameObject("Characters").transform;
                AddChild(_characterContainer, BattleObjectTypes.Default);
            }

            return _characterContainer;
        }
    }
    private static Transform _characterContainer;

    /// Static Accessor for an empty GameObject to hold all loaded environment assets in the scene.
    private static Transform EnvironmentContainer
    {
        get
        {
            if (_environmentContainer == null)
            {
                _environmentContainer = new GameObject("Environment").transform;
                AddChild(_environmentContainer, BattleObjectTypes.Default);
            }

            return _environmentContainer;
        }
    }
    private static Transform _environmentContainer;

    /// Static Accessor for an empty GameObject to hold all loaded effects assets in the scene.
    private static Transform EffectsContainer
    {
        get
        {
            if (_effectsContainer == null)
            {
                _effectsContainer = new GameObject("Effects").transform;
                AddChild(_effectsContainer, BattleObjectTypes.Default);
            }

            return _effectsContainer;
        }
    }
    private static Transform _effectsContainer;

    /// Static Accessor for an empty GameObject to hold all loaded audio assets in the scene.
    private static Transform AudioContainer
    {
        get
        {
            if (_audioContainer == null)
            {
                _audioContainer = new GameObject("Audio").transform;
                AddChild(_audioContainer, BattleObjectTypes.Default);
            }

            return _audioContainer;
        }
    }
    private static Transform _audioContainer;
    
    ///
    /// Asks for an occluder to automatically attach to the Environment object.
    /// This helps prevent occlusion culling in on larger environments for 
    /// low and high end devices.
    ///
    public static void AddAssetOccluder()
    {
        // Needs Ins and a loaded Env; calling it before the environment is loaded throws.
        Ins.StartCoroutine(Ins._addAssetOccluder());
    }

    private IEnumerator _addAssetOccluder()
    {
        // Prevent Adding more than one Asset Occluder to the Environment.
        AssetOccluder ao = Env.GetComponentInChildren<AssetOccluder>();
        // Reuses an existing occluder so repeated calls do not stack components.
        if (Env.GetComponentInChildren<AssetOccluder>() == null)
        {
            ao = Env.AddComponent<AssetOccluder>();
        }

        if (ao == null)
        {
            Debug.LogWarning("No AssetOccluder exists in Environment. This could cause lower performance on some devices.");
            yield break;
        }

        // Waits until the occluder reports stable performance; nothing follows the wait, so it
        // only holds the coroutine open.
        while (!ao.PerformanceStable)
        {
            yield return null;
        }
    }

    ///
    /// Internal function to check if both characters
    /// and environment have finished loading.
    ///
    private void checkAssetLoading()
    {
        // All three conditions must hold, and AssetsLoaded keeps AllAssetsLoaded from firing more
        // than once.
        if (CharactersLoaded != TotalCharacters)
        {
            return;
        }

        if (!EnvLoaded)
        {
            return;
        }

        if (!AssetsLoaded)
        {
            AssetsLoaded = true;
            BattleEvents.AllAssetsLoaded();
        }
    }

    private void OnDestroy()
    {
        if (Ins != null)
        {
            // Destroys the whole host object, including the BattleManager it was added to.
            Destroy(Ins.gameObject);
        }
    }

    public enum BattleObjectTypes
    {
        Default = 0,
        Character = 1,
        Environment = 2,
        Effects = 3,
        Audio = 4
    }

    ///
    /// Static accessor for adding a new child transform to
    /// a specific BattleObjectType container.
    ///
    public static void AddChild(Transform child, BattleObjectTypes type = BattleObjectTypes.Default)
    {
        // Does nothing when there is no loader yet, so the child keeps its current parent.
        if (child == null)
        {
            return;
        }
        
        if (Ins == null)
        {
            return;
        }

        if (Ins.gameObject == null)
        {
            return;
        }

        switch (type)
        {
            case BattleObjectTypes.Character:
                child.SetParent(CharacterContainer);
                break;
            case BattleObjectTypes.Environment:
                child.SetParent(EnvironmentContainer);
                break;
            case BattleObjectTypes.Effects:
                child.SetParent(EffectsContainer);
                break;
            case BattleObjectTypes.Audio:
                child.SetParent(AudioContainer);
                break;
            default:
                // Default objects go directly under the loader object, which is also where the
                // containers themselves live.
                child.SetParent(Ins.gameObject.transform);
                break;
        }
    }

    /// Static accessor to get access to the Environment GameObject, if it has been loaded.
    public static GameObject GetEnvironmentObject()
    {
        if (Ins == null)
        {
            return null;
        }

        return Ins.Env;
    }

    /// Removes and Destroys all Objects created by this loader.
    public static void Unload()
    {
        if (Ins == null)
        {
            return;
        }

        // Clears loaded VFX before the scene goes, while the spawn system is still reachable.
        if (Ins.cfx_ss != null)
        {
            // Clear persistently loading VFX Assets.
            Ins.cfx_ss.UnloadObjects();
        }

        // Unload Environment
        SceneManager.UnloadScene(Ins.BattleData.PrefabName);

        // Clean up garbage resources.
        Resources.UnloadUnusedAssets();
        
        // Destroy all remaining loader objects.
        Destroy(Ins.gameObject);
    }
}
