/*
 * Queues and runs two kinds of content loads: prefabs from Resources built from an asset name, and
 * asset bundles fetched from the asset server through Unity's WWW cache. LoadAsset, LoadBundle,
 * DownloadBundle and UpdateAllBundles only validate and append to a queue, then start the matching
 * coroutine if it is not already running. LoadAssets and LoadAssetBundles drain their queues one
 * head item at a time and report through per-item callbacks. LoadAssets waits while the bundle
 * pump runs. UpdateAllBundles collects download results and hands them over once the bundle queue
 * empties. All static entry points reach the single component through ins, which creates it on
 * first use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using TorlaNex.MightAndMayhem.Client.Data;

public class AssetManager : MonoBehaviour {
    #region Class Variables
    /// <summary>
    /// True only while the LoadAssets coroutine runs; LoadAsset reads it to avoid starting a second
    /// pump, and CancelAllAssetLoads reads it to decide whether there is anything to stop.
    /// </summary>
    private bool isAssetLoading;
    private bool isBundleLoading;
    private bool isDownloading;
    /// <summary>
    /// Set by UpdateAllBundles and cleared at the end of LoadAssetBundles, which is the only place
    /// downloadAllHandler is invoked with the collected results.
    /// </summary>
    private bool downloadAll;

    private System.Action<List<DownloadResults>> downloadAllHandler;

    /// <summary>
    /// Each queue is consumed from index 0 by its coroutine; new requests append at the end, so
    /// items are served in request order.
    /// </summary>
    private List<LoadAssetQueueItem> loadAssetQueue = new List<LoadAssetQueueItem>();
    private List<LoadBundleQueueItem> loadBundleQueue = new List<LoadBundleQueueItem>();
    
    public static AssetManager _singleton = null;

    static Dictionary<string, int> adm;

    /// <summary>
    /// Accumulates one DownloadResults per download-only item that the bundle pump finishes,
    /// success or failure, for the UpdateAllBundles handler.
    /// </summary>
    private List<DownloadResults> bundlesLoaded = new List<DownloadResults>();

    /// <summary>
    /// Maps a bundle filename to its GameAssetInfo so the string overloads can turn a filename into
    /// an asset id.
    /// </summary>
    private Dictionary<string, GameAssetInfo> IndexedBundles = new Dictionary<string, GameAssetInfo>();

    /// <summary>
    /// When true, both pumps show and update the iWait text while they run.
    /// </summary>
    public static bool DisplayProgress = false;

    #endregion

    #region Events
    /// <summary>
    /// Raised on every frame of a bundle download with the WWW progress from 0 to 1; Asset is
    /// always empty here.
    /// </summary>
    public static event System.Action<AssetDownloadProgressInfo> AssetProgressUpdated;
    #endregion

    #region Constructor
    /// <summary>
    /// Builds the filename index from GameMetadata.Assets; Dictionary.Add throws if two entries
    /// share a filename, and the index reflects only the metadata present when the component is
    /// created.
    /// </summary>
    public AssetManager()
    {
        IndexedBundles.Clear();
        foreach(GameAssetInfo bundle in GameMetadata.Assets.Values)
        {
            IndexedBundles.Add(bundle.Filename, bundle);
        }
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// Returns false without queuing when the bundle id is unknown or the name is null or empty.
    /// Otherwise it queues the request and returns true; the prefab arrives later through
    /// completionHandler, which may be passed null on failure or cancel.
    /// </summary>
    public static bool LoadAsset(string asset, int bundleId, System.Action<GameObject> completionHandler)
    {
        GameAssetInfo bundle = GetBundleInfo(bundleId);

        if(bundle == null)
        {
            DisplayUtils.LogError("AssetManager.LoadAsset : Invalid Bundle Id [" + bundleId.ToString() + "]");

            return false;
        }

        if (string.IsNullOrEmpty(asset))
        {
            DisplayUtils.LogError("AssetManager.LoadAsset : Invalid Asset Name [" + asset + "]");

            return false;
        }

        LoadAssetQueueItem qItem = new LoadAssetQueueItem();
        qItem.Asset = asset;
        qItem.Bundle = bundle;
        qItem.CompletionHandler = completionHandler;

        ins.loadAssetQueue.Add(qItem);

        if (!ins.isAssetLoading)
        {
            // Coroutines are started by name so that CancelAllAssetLoads and CancelAllBundleLoads
            // can stop them with StopCoroutine by the same name.
            ins.StartCoroutine("LoadAssets");
        }

        return true;
    }

    /// <summary>
    /// Queues a full load; on success the handler gets the AssetBundle, which is also kept in
    /// CachedAssetBundles, and on failure or cancel it gets null.
    /// </summary>
    public static bool LoadBundle(int databaseAssetId, System.Action<AssetBundle> completionHandler)
    {
        GameAssetInfo bundle = GetBundleInfo(databaseAssetId);

        if (bundle == null)
        {
            DisplayUtils.LogError("AssetManager.LoadAsset : Invalid Bundle Id [" + databaseAssetId.ToString() + "]");

            return false;
        }

        LoadBundleQueueItem qItem = new LoadBundleQueueItem();
        qItem.Bundle = bundle;
        qItem.downloadOnly = false;
        qItem.LoadCompletionHandler = completionHandler;

        ins.loadBundleQueue.Add(qItem);

        if (!ins.isBundleLoading)
        {
            ins.StartCoroutine("LoadAssetBundles");
        }

        return true;
    }

    /// <summary>
    /// An unknown filename yields -1 from GetBundleAssetId, which then goes through the id
    /// overload's validation like any other id.
    /// </summary>
    public static bool LoadBundle(string fileName, System.Action<AssetBundle> completionHandler)
    {
        return LoadBundle(GetBundleAssetId(fileName), completionHandler);

    }

    /// <summary>
    /// Queues a download-only request: the bundle is stored in Unity's cache and then unloaded, and
    /// the handler gets a DownloadResults instead of the bundle.
    /// </summary>
    public static bool DownloadBundle(int databaseAssetId, System.Action<DownloadResults> completionHandler)
    {
        GameAssetInfo bundle = GetBundleInfo(databaseAssetId);

        if (bundle == null)
        {
            DisplayUtils.LogError("AssetManager.DownloadBundle : Invalid Bundle Id [" + databaseAssetId.ToString() + "]");

            return false;
        }

        LoadBundleQueueItem qItem = new LoadBundleQueueItem();
        qItem.Bundle = bundle;
        qItem.downloadOnly = true;
        qItem.DownloadCompletionHandler = completionHandler;

        ins.loadBundleQueue.Add(qItem);

        // Checks isBundleLoading, as LoadBundle does, so only a running bundle pump stops a new
        // one from starting here.
        if (!ins.isBundleLoading)
        {
            ins.StartCoroutine("LoadAssetBundles");
        }

        return true;
    }

    public static bool DownloadBundle(string fileName, System.Action<DownloadResults> completionHandler)
    {
        return DownloadBundle(GetBundleAssetId(fileName), completionHandler);
    }

    /// <summary>
    /// Queues a download-only item for every bundle in GameMetadata.Assets whose version is not in
    /// Unity's cache, or only bundles marked Required when onlyRequired is true. These items carry
    /// no per-item handler; their results collect in bundlesLoaded and go to completionHandler when
    /// the bundle queue empties. Returns the infos that were queued.
    /// </summary>
    public static List<GameAssetInfo> UpdateAllBundles(System.Action<List<DownloadResults>> completionHandler, bool onlyRequired = false)
    {
        ins.downloadAll = true;
        ins.downloadAllHandler = completionHandler;

        List<GameAssetInfo> queuedAssets = new List<GameAssetInfo>();

        string assetServerUrl = NetworkManager.GetAssetServerUrl();

        foreach (GameAssetInfo bundle in GameMetadata.Assets.Values)
        {
            if (onlyRequired && !bundle.Required)
            {
                continue;
            }

            // The cache is checked with the full server URL plus the raw filename, while the pump
            // downloads with the lowercased filename.
            if (!Caching.IsVersionCached(assetServerUrl + bundle.Filename, bundle.Version))
            {
                GameAssetInfo qBundle = GetBundleInfo(bundle.AssetID);

                if (qBundle == null)
                {
                    DisplayUtils.LogError("AssetManager.UpdateAllBundles : Invalid Bundle Id [" + bundle.AssetID.ToString() + "]");
                }
                else
                {
                    queuedAssets.Add(qBundle);

                    LoadBundleQueueItem qItem = new LoadBundleQueueItem();
                    qItem.Bundle = qBundle;
                    qItem.downloadOnly = true;
                    qItem.DownloadCompletionHandler = null;

                    ins.loadBundleQueue.Add(qItem);
                }
            }
        }

        // With nothing queued and a handler present, the handler runs synchronously with an empty
        // list before this method returns. With nothing queued and no handler, the pump is still
        // started if idle; it finds an empty queue and ends, which is what clears downloadAll.
        if (queuedAssets.Count <= 0 && completionHandler != null)
        {
            // if I have no bundles to download, just run the callback with whats already downloaded
            ins.downloadAll = false;
            completionHandler(new List<DownloadResults>());
        }
        else if (!ins.isBundleLoading)
        {
            ins.StartCoroutine("LoadAssetBundles");
        }

        return queuedAssets;
    }

    /// <summary>
    /// Stops the asset pump and calls every pending handler with null, so handlers must accept
    /// null. It does nothing if the manager was never created or no asset pump is running.
    /// </summary>
    public static void CancelAllAssetLoads()
    {
        if (_singleton == null)
        {
            return;
        }

        if (ins.isAssetLoading)
        {
            ins.isAssetLoading = false;
            ins.StopCoroutine("LoadAssets");

            foreach (LoadAssetQueueItem assetLoad in ins.loadAssetQueue)
            {
                if (assetLoad.CompletionHandler != null)
                {
                    assetLoad.CompletionHandler(null);
                }
            }

            ins.loadAssetQueue.Clear();
        }
    }

    /// <summary>
    /// Download-only items get a failed DownloadResults and load items get null. Results already
    /// gathered for UpdateAllBundles are not delivered here.
    /// </summary>
    public static void CancelAllBundleLoads()
    {
        if (_singleton == null)
        {
            return;
        }

        // Gated on isBundleLoading, which only the bundle pump sets.
        if (ins.isBundleLoading)
        {
            ins.isBundleLoading = false;
            ins.isDownloading = false;
            ins.StopCoroutine("LoadAssetBundles");

            foreach (LoadBundleQueueItem bundle in ins.loadBundleQueue)
            {
                if (bundle.downloadOnly)
                {
                    if (bundle.DownloadCompletionHandler != null)
                    {
                        bundle.DownloadCompletionHandler(new DownloadResults(bundle.Bundle, false));
                    }
                }
                else
                {
                    if (bundle.LoadCompletionHandler != null)
                    {
                        bundle.LoadCompletionHandler(null);
                    }
                }
            }

            ins.loadBundleQueue.Clear();
        }
    }

    /// <summary>
    /// Looks the id up in GameMetadata.Assets, logging and returning null when it is absent.
    /// </summary>
    public static GameAssetInfo GetBundleInfo(int bundleId)
    {
        if (!GameMetadata.Assets.ContainsKey(bundleId))
        {
            DisplayUtils.LogError("AssetManager.GetBundleInfo : Invalid Bundle Id [" + bundleId.ToString() + "]");

            return null;
        }

        return GameMetadata.Assets[bundleId];
    }

    /// <summary>
    /// Returns -1 after logging when the filename is not in the index built by the constructor.
    /// </summary>
    public static int GetBundleAssetId(string fileName)
    {
        if (!ins.IndexedBundles.ContainsKey(fileName))
        {
            DisplayUtils.LogError("AssetManager.GetBundleAssetId : Invalid Bundle File Name [" + fileName + "]");

            return -1;
        }

        return ins.IndexedBundles[fileName].AssetID;
    }

    /// <summary>
    /// Does nothing before the manager exists, so calling it never creates the component.
    /// </summary>
    public static void ClearBundleCache()
    {
        if (_singleton == null)
        {
            return;
        }

        ins.ClearCache();
    }
    #endregion
    #region Instance Methods

    #region Caching
    /// <summary>
    /// Loaded bundles keyed by their full download URL; the pump checks here before downloading,
    /// and a second load of the same URL replaces the entry.
    /// </summary>
    Dictionary<string, AssetBundle> CachedAssetBundles = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Unload(false) releases each bundle but leaves objects already loaded from it alive; null
    /// entries are skipped before the dictionary is emptied.
    /// </summary>
    private void ClearCache()
    {
        if (CachedAssetBundles == null)
        {
            CachedAssetBundles = new Dictionary<string, AssetBundle>();
        }
        else
        {
            foreach (AssetBundle bundle in CachedAssetBundles.Values)
            {
                if (bundle != null)
                {
                    bundle.Unload(false);
                }
            }
            this.CachedAssetBundles.Clear();
        }
    }
    #endregion
    /// <summary>
    /// Drains loadAssetQueue after any running bundle pump finishes, polling every 0.1 s. Each
    /// item's prefab path is built from its asset name and loaded with Resources.Load; item.Bundle
    /// is not read here.
    /// </summary>
    IEnumerator LoadAssets()
    {
        isAssetLoading = true;
        isDownloading = true;

        while (isBundleLoading)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (DisplayProgress)
        {
            iWait.Show("Downloading assets...");
        }

        string lastBundle = string.Empty;
        while (loadAssetQueue.Count > 0)
        {
            LoadAssetQueueItem item = loadAssetQueue[0];
            // RemoveAll with the null item removes every null entry at once, so the loop cannot
            // stall on them.
            if (item == null)
            {
                DisplayUtils.LogError("AssetManager.LoadAssets : LoadQueueItem is null at loadAssetQueue[0]");
                loadAssetQueue.RemoveAll(i => i == item);
                continue;
            }
            string path = "Asset Bundles/";
            string bundleDirectory = string.Empty;
            // The first character of the asset name picks the folder layout; any other first
            // character leaves path as the bare prefix.
            string bundleType = item.Asset[0].ToString();
            switch (bundleType)
            {
                case "c": // Character
                    // Character directory is everything before the first 'e', uppercased. For
                    // example, "cx7e_3" gives "CX7", skin "3" and path "Asset
                    // Bundles/Characters/CX7/prefabs/3/cx7e_3".
                    bundleDirectory = item.Asset.Split('e')[0].ToUpper();
                    string skinPackage = "1";
                    // For a name ending in 'd' the skin digit is the third character from the end,
                    // so "cx7e_3_d" takes '3' from "3_d".
                    if (item.Asset[item.Asset.Length - 1] == 'd')
                    {
                       skinPackage =  item.Asset.Substring(item.Asset.Length - 3)[0].ToString();
                    }
                    else
                    {
                        skinPackage = item.Asset[item.Asset.Length - 1].ToString();
                    }
                    path += "Characters/" + bundleDirectory + "/prefabs/" + skinPackage + "/" + item.Asset;
                    break;
                case "e": // Environment
                    bundleDirectory = item.Asset.Split('_')[0].ToUpper();
                    path += "Environments/Bundles/" + bundleDirectory + "/" + item.Asset;
                    break;
                case "I": // Item
                    // A trailing 'd' is stripped only for the folder name, so "I42d" loads "Asset
                    // Bundles/Items/I1/I42/prefabs/I42d".
                    path += "Items/I1/" +  (item.Asset.EndsWith("d") ? item.Asset.Substring(0, item.Asset.Length - 1) : item.Asset) + "/prefabs/" + item.Asset;
                    break;
            }
            // Resources.Load returns null when nothing is found at the path, which the next branch
            // reports to the handler as null.
            GameObject objRef = Resources.Load(path, typeof(GameObject)) as GameObject;
            if (objRef == null)
            {
                DisplayUtils.LogError("AssetManager.LoadAssets : Asset is null at path [" + path + "]");
                
                if (item.CompletionHandler != null)
                {
                    item.CompletionHandler(null);
                }

                loadAssetQueue.RemoveAll(i => i == item);
                continue;
            }

            // Waits 0.1 s per loaded item before handing it over, so a queue of n assets takes at
            // least n × 0.1 s.
            yield return new WaitForSeconds(0.1f);

            if(item.CompletionHandler != null)
            {
                // The handler gets a new instance, never the prefab itself; with no handler the
                // prefab is loaded but nothing is instantiated.
                item.CompletionHandler(Instantiate(objRef) as GameObject);
            }

            loadAssetQueue.RemoveAll(i => i == item);
        }

        if(DisplayProgress)
        {
            iWait.Hide();
        }

        loadAssetQueue.Clear();

        isAssetLoading = false;
        isDownloading = false;
    }

    /// <summary>
    /// Processes loadBundleQueue head first. An item is removed only after it succeeds or fails on
    /// a retry; a timeout or error leaves it at the head with lastBundle set to its URL, so the
    /// next pass takes the retry branch for it.
    /// </summary>
    IEnumerator LoadAssetBundles()
    {
        isBundleLoading = true;
        isDownloading = true;

        if(DisplayProgress)
        {
            iWait.Show("Downloading required assets...");
        }

        // A first wait lets the progress display appear before downloading begins.
        yield return new WaitForSeconds(0.1f);

        string lastBundle = string.Empty;
        while (loadBundleQueue.Count > 0)
        {
            LoadBundleQueueItem item = loadBundleQueue[0];
            if (item == null)
            {
                DisplayUtils.LogError("AssetManager.LoadAssetBundles : LoadQueueItem is null at loadBundleQueue[0]");
                loadBundleQueue.RemoveAll(i => i == item);
                continue;
            }

            // The filename is lowercased for the URL, and that URL is also the key in
            // CachedAssetBundles.
            string bundleName = item.Bundle.Filename.ToLower();
            int version = item.Bundle.Version;
            // Unity's cache must be ready before LoadFromCacheOrDownload is called, so the pump
            // polls every 0.1 s until it is.
            while (!Caching.ready) {
                Debug.Log("Caching not ready.");
                yield return new WaitForSeconds(0.1f);
            }

            string BundleURL = NetworkManager.GetAssetServerUrl() + bundleName;
            // A bundle already held in memory skips downloading. A download-only item that hits
            // this path gets no callback and adds nothing to bundlesLoaded, since only
            // LoadCompletionHandler is called there.
            AssetBundle assetBundle = this.GetCachedBundle(BundleURL);
            if (assetBundle == null)
            {
                if (lastBundle != BundleURL)
                {
                    bool timedOut = false;
                    DateTime timeout = DateTime.UtcNow;

                    // LoadFromCacheOrDownload serves the bundle from Unity's cache when this
                    // version is present and downloads it otherwise.
                    WWW www = WWW.LoadFromCacheOrDownload(BundleURL, version);
                    while (!timedOut && !www.isDone && www.error == null)
                    {

                        if(DisplayProgress)
                        {
                            // Progress is shown as a rounded-up percent, so 0.423 displays as 43%.
                            iWait.UpdateText("Downloading required assets...\n" + "[aaaaaa]" + bundleName + " - " + Mathf.CeilToInt(www.progress * 100f).ToString() + "%");
                        }

                        if(AssetProgressUpdated != null)
                        {
                            AssetDownloadProgressInfo info = new AssetDownloadProgressInfo();
                            info.Asset = string.Empty;
                            info.Bundle = item.Bundle;
                            info.Progress = www.progress;
                            AssetProgressUpdated(info);
                        }

                        // The timeout measures from the start of the request and fires only while
                        // progress is still exactly 0 after 5 s; a download that has started is
                        // never timed out.
                        if ((DateTime.UtcNow - timeout).TotalSeconds > 5 && www.progress == 0f)
                        {
                            timedOut = true;
                        }
                        yield return null;
                    }

                    if (timedOut)
                    {
                        lastBundle = BundleURL;
                        continue;
                    }

                    // Download-only items keep the file in Unity's cache but not the bundle in
                    // memory.
                    if (item.downloadOnly)
                    {
                        if (www.error != null)
                        {
                            DisplayUtils.LogError("AssetManager.DownloadAssetBundles : Bundle Download Error [" + www.error + "]");
                                    
                            yield return new WaitForSeconds(.1f);

                            lastBundle = BundleURL;
                            continue;
                        }
                        else
                        {
                            lastBundle = string.Empty;
                        }

                        if (item.DownloadCompletionHandler != null)
                        {
                            item.DownloadCompletionHandler(new DownloadResults(item.Bundle, true));
                        }

                        bundlesLoaded.Add(new DownloadResults(item.Bundle, true));

                        // Unload(false) frees the bundle right away so that downloading many
                        // bundles does not keep them all loaded.
                        www.assetBundle.Unload(false);
                    }
                    else
                    {
                        if (www.error != null)
                        {
                            DisplayUtils.LogError("AssetManager.DownloadAssetBundles : Bundle Download Error [" + www.error + "]");

                            yield return new WaitForSeconds(.1f);

                            lastBundle = BundleURL;
                            continue;
                        }
                        else
                        {
                            lastBundle = string.Empty;
                        }

                        // Loaded bundles are kept by URL so later requests for the same file are
                        // answered from memory through GetCachedBundle.
                        assetBundle = www.assetBundle;
                        if (CachedAssetBundles.ContainsKey(BundleURL))
                        {
                            this.CachedAssetBundles[BundleURL] = assetBundle;
                        }
                        else
                        {
                            this.CachedAssetBundles.Add(BundleURL, assetBundle);
                        }

                        if (item.LoadCompletionHandler != null)
                        {
                            item.LoadCompletionHandler(assetBundle);
                        }
                    }
                }
                else
                {
                    // Retry after a failure: the request is made once more and disposed; if it also
                    // errors the item is reported as failed and removed, else it is left queued
                    // with lastBundle cleared so the next pass tries a full download.
                    bool retryFailed = false;
                    using (WWW www = WWW.LoadFromCacheOrDownload(BundleURL, version))
                    {
                        while (!www.isDone && www.error == null)
                        {
                            yield return null;
                        }
                        retryFailed = www.error != null;
                    }
                    lastBundle = string.Empty;
                    if (retryFailed)
                    {
                        DisplayUtils.LogError("AssetManager.DownloadAssetBundles : Bundle Download Failed [" + bundleName + "]");
                        if (item.downloadOnly)
                        {
                            if (item.DownloadCompletionHandler != null)
                            {
                                item.DownloadCompletionHandler(new DownloadResults(item.Bundle, false));
                            }
                            bundlesLoaded.Add(new DownloadResults(item.Bundle, false));
                        }
                        else if (item.LoadCompletionHandler != null)
                        {
                            item.LoadCompletionHandler(null);
                        }
                        loadBundleQueue.RemoveAll(i => i == item);
                        continue;
                    }
                    Debug.LogWarning("DownloadAssetBundles: Check sum failed successfully. (That's a good thing)");
                    continue;
                }
            }
            else
            {
                if (item.LoadCompletionHandler != null)
                {
                    item.LoadCompletionHandler(assetBundle);
                }
            }

            // Every loop path either continues or removes the item; an item whose retry also
            // fails is reported and removed above.
            loadBundleQueue.RemoveAll(i => i == item);
        }

        // Clearing after the loop has no effect on an empty queue but also drops anything that is
        // not reached by the loop.
        loadBundleQueue.Clear();

        if(DisplayProgress)
        {
            iWait.Hide();
        }

        isBundleLoading = false;
        isDownloading = false;

        // The handler receives the live bundlesLoaded list, which is cleared as soon as it
        // returns, so a handler must copy it to keep the results.
        if (downloadAll)
        {
            downloadAll = false;

            if (downloadAllHandler != null)
            {
                downloadAllHandler(this.bundlesLoaded);
            }

            bundlesLoaded.Clear();
        }

        Debug.Log("AssetManager.DownloadAssetBundles : All Bundles Downloaded!");
    }
    #region Asset Loading
    /// <summary>
    /// Returns the loaded bundle cached for the given url, or null if it has not been loaded.
    /// </summary>
    /// <param name="bundleUrl"></param>
    /// <returns></returns>
    private AssetBundle GetCachedBundle(string bundleUrl)
    {
        if (!CachedAssetBundles.ContainsKey(bundleUrl))
        {
            return null;
        }

        return this.CachedAssetBundles[bundleUrl];
    }
    #endregion
    #endregion

    /// <summary>
    /// Lazily finds a GameObject named "AssetManager" or creates one, adds an AssetManager
    /// component and keeps the object across scene loads. Every static call that goes through ins
    /// can therefore create the manager.
    /// </summary>
    public static AssetManager ins
    {
        get
        {
            if (_singleton == null)
            {
                GameObject singleton = GameObject.Find("AssetManager");
                if (singleton == null)
                {
                    singleton = new GameObject("AssetManager");
                }
                _singleton = singleton.AddComponent<AssetManager>();
                GameObject.DontDestroyOnLoad(singleton);
            }
            return _singleton;
        }
        set
        {
            _singleton = value;
        }
    }
}

/// <summary>
/// Payload of AssetProgressUpdated; Progress is the WWW progress in the range 0 to 1.
/// </summary>
public class AssetDownloadProgressInfo
{
    public string Asset;
    public GameAssetInfo Bundle;
    public float Progress;
}

/// <summary>
/// One pending Resources prefab request; CompletionHandler may be null, in which case the load is
/// done without instantiating.
/// </summary>
public class LoadAssetQueueItem
{
    public string Asset;
    public GameAssetInfo Bundle;
    public Action<GameObject> CompletionHandler;
}

/// <summary>
/// downloadOnly decides which handler the pumps call: DownloadCompletionHandler when true,
/// LoadCompletionHandler when false.
/// </summary>
public class LoadBundleQueueItem
{
    public bool downloadOnly;
    public GameAssetInfo Bundle;
    public Action<AssetBundle> LoadCompletionHandler;
    public Action<DownloadResults> DownloadCompletionHandler;
}

/// <summary>
/// Outcome of one download-only bundle request, passed to per-item handlers and gathered for
/// UpdateAllBundles.
/// </summary>
public class DownloadResults
{
    public GameAssetInfo Bundle;
    public bool Success;

    public DownloadResults(GameAssetInfo bundle, bool success)
    {
        this.Bundle = bundle;
        this.Success = success;
    }
}
