/*
 * Loads Unity assets by path, through Resources while no manager instance exists and from
 * AssetBundles on a patch server once InitializePatch has created one. InitializePatch clones a
 * prefab singleton and starts LoadAssetBundles, which fetches the manifest, picks one variant per
 * bundle root, loads every bundle from cache or network, and records asset names and scene paths
 * per bundle. Only when all of that succeeds is the bundle-to-hash table published, and load calls
 * check it first. Each load maps its path to a bundle and takes a reference on it and on its
 * dependencies. Update finishes requests as bundles arrive and LateUpdate unloads bundles whose
 * count is zero, both only when keepAssetbundleLoaded is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// AssetBundle Manager.
/// </summary>
public class BundleResources : MonoBehaviour
{
    /// <summary>
    /// Type to extension appended when a requested path has no dot; filled once by the static
    /// constructor.
    /// </summary>
    private static Dictionary<Type, string> defaultExtensions;
    /// <summary>
    /// Static map from lowercased asset path inside a bundle to the bundle name, filled per loaded
    /// bundle by DownloadAssetbundle and cleared by ReleaseAllAssetBundle. Entries are added with
    /// Add, so a name recorded twice without a clear throws.
    /// </summary>
    private static Dictionary<string, string> loadNameToBundleNameDic;

    /// <summary>
    /// Bundle fetched from the patch base URL before any other, holding the AssetBundleManifest.
    /// </summary>
    public const string ManifestBundleFileName = "BundleManifest";
    public const string IgnoreChildKey = "ignorechild";
    public const string RootResourceName = "_root";
    public const string BundleFolderSeperator = "_";

    /// <summary>
    /// Set by DownloadManifest and read for the bundle list, hashes and dependencies, so it must be
    /// loaded before any of those are used.
    /// </summary>
    private AssetBundleManifest manifest;
    /// <summary>
    /// Singleton; a non-null value is what PatchEnabled reports, switching the static load calls
    /// from Resources to bundles.
    /// </summary>
    private static BundleResources instance;
    private static bool useEditorMode;
    /// <summary>
    /// Remaining number of timeout warning popups, taken from maxTimeoutDownload at init and
    /// counted down by OnTimeoutDownloadPatch.
    /// </summary>
    private static int timeoutDownload;
    /// <summary>
    /// Patch URL with one trailing slash removed; bundle URLs are built as this + "/" + bundle
    /// name.
    /// </summary>
    private string patchBaseUrl;

    #region Serialized Fields

    /// <summary>
    /// Folder under Assets that ParseResourcePath uses to build the lookup key
    /// Assets/&lt;folder&gt;/TempResources/&lt;path&gt;.
    /// </summary>
    [SerializeField] public string bundleResourcesPath = "BundleResources";
    /// <summary>
    /// When true, InitializePatch downloads nothing and destroys this component, so loads go
    /// through Resources.
    /// </summary>
    [SerializeField] public bool standaloneMode = true;

    /// <summary>
    /// Seconds allowed per network wait and the cap on a blocking sync load; a value below 1
    /// becomes 20 at init.
    /// </summary>
    [SerializeField] private float globalNetworkTimeout = 20f;
    /// <summary>
    /// Attempts per ping, manifest and bundle download; raised to 1 if lower.
    /// </summary>
    [SerializeField] private int globalRetryCount = 1;
    /// <summary>
    /// Starts bundle downloads as parallel coroutines, awaited in batches of multiDownloadCount.
    /// </summary>
    [SerializeField] private bool multiDownload = false;
    [SerializeField] private bool enableLogProgress = false;
    /// <summary>
    /// When true, every downloaded bundle stays loaded with reference count 1, so requests finish
    /// immediately and the Update and LateUpdate bundle logic is skipped. When false, bundles are
    /// unloaded after download and reloaded from cache on demand.
    /// </summary>
    [SerializeField] private bool keepAssetbundleLoaded = true;
    /// <summary>
    /// Batch size for parallel downloads; raised to 1 if lower.
    /// </summary>
    [SerializeField] private int multiDownloadCount = 3;
    /// <summary>
    /// Written to Caching.compressionEnabled before any bundle is checked.
    /// </summary>
    [SerializeField] private bool compressCache = true;
    [SerializeField] private bool tryPingFirst = false;
    /// <summary>
    /// Starting budget for timeout popups, copied into timeoutDownload.
    /// </summary>
    [SerializeField] private int maxTimeoutDownload = 5;

    /// <summary>
    /// Preferred variant suffixes; ConsumeVariants takes the first suffix of a root, in manifest
    /// order, that appears here.
    /// </summary>
    [SerializeField] private List<string> variants = new List<string>();

    #endregion

    // cache server에 캐쉬된 bundle들
    private Dictionary<string, Hash128> ownedBundleNamesToHash = new Dictionary<string, Hash128>();

    // Resource 로딩에 필요한 AssetBundle들
    private Dictionary<string, LoadedAssetBundle> loadedBundleDic = new Dictionary<string, LoadedAssetBundle>();

    // LoadedAssetBundle 캐쉬 큐
    private Queue<LoadedAssetBundle> loadedAssetBundleCache = new Queue<LoadedAssetBundle>();

    // WaitingRequests
    private Dictionary<LoadedAssetBundle, List<LoadRequestBase>> waitingRequests = new Dictionary<LoadedAssetBundle, List<LoadRequestBase>>();
    private Queue<List<LoadRequestBase>> waitingRequestListCache = new Queue<List<LoadRequestBase>>();

    // WaitingAsyncRequsets
    private List<LoadRequestBase> waitingAsyncRequests = new List<LoadRequestBase>();

    // loaded일때까지 모니터링되는 로딩중 bundle들. Network downloading이 끝나면 loadingBundles가 아니라 loadedBundleDic로 옮겨짐.
    private List<LoadedAssetBundle> loadingBundles = new List<LoadedAssetBundle>();

    // bundle별 dependancies bundle들
    private Dictionary<string, string[]> depandancyMap = new Dictionary<string, string[]>();

    // variants(nickname : real_name)
    private Dictionary<string, string> variantMap = new Dictionary<string, string>();

    // loadedBundleDic에서 remove할 key 캐쉬.
    private List<string> keysToRremoveFromLoadedBundleDic = new List<string>();

    #region Scene Related

    // sceneName to bundleName(Resource README.md 참고)
    private Dictionary<string, string> sceneToAssetBundleDic = new Dictionary<string, string>();

    // full path to bundleName(need to AssetBundle.Load scene)
    private Dictionary<string, string> sceneFullNameToAssetBundleDic = new Dictionary<string, string>();

    #endregion


    #region Static attributes and functions

    // default extensions(유니티에서 디폴트 제공하는 자원만)
    static BundleResources()
    {
        // GameObject and UnityEngine.Object both map to .prefab, so an untyped Load("UI/Panel")
        // looks up "UI/Panel.prefab".
        defaultExtensions = new Dictionary<Type, string>()
        {
            { typeof(Texture), ".png" },
            { typeof(Texture2D), ".png" },
            { typeof(Texture3D), ".png" },
            { typeof(Sprite), ".png" },
            { typeof(AnimationClip), ".anim" },
            { typeof(GameObject), ".prefab" },
            { typeof(UnityEngine.Object), ".prefab" },
            { typeof(CharObj), ".prefab" },
            { typeof(AudioClip), ".wav" },
        };

        // cache for string check
        loadNameToBundleNameDic = new Dictionary<string, string>();
    }

    /// <summary>
    /// Loads the async.
    /// </summary>
    /// <returns>The async.</returns>
    /// <param name="resoursePath">Resourse path.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static LoadRequest<T> LoadAsync<T>(string resoursePath)
    where T : UnityEngine.Object
    {
        // The request is returned right away; the caller yields on it until IsDone or, on the
        // Resources path, until resourceRequest completes.
        var request = new LoadRequest<T>();

        // Resources paths carry no extension, so "UI/icon.png" is passed as "UI/icon".
        if(!PatchEnabled)
        {
            // for util tools
            request.resourceRequest = Resources.LoadAsync<T>(RemoveExtension(resoursePath));
            return request;
        }
        instance.LoadAsyncInternal(resoursePath, request);
        return request;
    }
    public static LoadRequest<UnityEngine.Object> LoadAsync(string resoursePath)
    {
        return LoadAsync<UnityEngine.Object>(resoursePath);
    }
    public static LoadRequest<UnityEngine.Object> LoadAsync(string resoursePath, Type t)
    {
        // isComponent was computed in the constructor from UnityEngine.Object and stays false, so
        // a component type passed as t is loaded directly as that type.
        var request = new LoadRequest<UnityEngine.Object>();
        request.type = t;

        if(!PatchEnabled)
        {
            // for util tools
            request.resourceRequest = Resources.LoadAsync(RemoveExtension(resoursePath), t);
            return request;
        }
        instance.LoadAsyncInternal(resoursePath, request);
        return request;

    }

    /// <summary>
    /// Load the specified asset.
    /// </summary>
    /// <param name="resoursePath">Resourse path.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T Load<T>(string resoursePath)
        where T : UnityEngine.Object
    {
        
        // Blocks the main thread until the bundle request finishes or globalNetworkTimeout passes;
        // Asset is null if it did not finish.
        if(!PatchEnabled)
        {
            // for util tools
            return Resources.Load<T>(RemoveExtension(resoursePath));
        }
        var request = new LoadRequest<T>();
        instance.LoadSyncInternal(resoursePath, request);
        return request.Asset;
    }

    public static UnityEngine.Object Load(string resoursePath)
    {
        return Load<UnityEngine.Object>(resoursePath);
    }
    public static UnityEngine.Object Load(string resoursePath, Type t)
    {
        // Same fallback as the generic overload, with the type passed at run time.
        if(!PatchEnabled)
        {
            // for util tools
            return Resources.Load(RemoveExtension(resoursePath), t);
        }
        // Setting type after construction lets AttachExtension and LoadAsset use t instead of
        // UnityEngine.Object.
        var request = new LoadRequest<UnityEngine.Object>();
        request.type = t;
        instance.LoadSyncInternal(resoursePath, request);
        return request.Asset;

    }
    #endregion

    #region private functions

    private static UnityEngine.Object LoadFromEditor(string path, Type type, bool isComponent)
    {
        return null;
    }

    // release all assetbundles(called when patch failed. - usually shutdown game)
    private void ReleaseAllAssetBundle()
    {
        // Disposes every bundle but leaves the dictionary entries; clearing the static name map
        // lets the next instance record the same asset names without Add throwing.
        foreach (var kv in loadedBundleDic)
        {
            kv.Value.Dispose();
        }
        loadNameToBundleNameDic.Clear();
    }

    // Direct keeping of assetbundle. (full cache mode)
    private void KeepAssetbundleDirect(string bundleName, AssetBundle bundleLoaded)
    {
        // Overwrites any entry for the name; a count of 1 keeps LateUpdate from ever seeing zero,
        // and IsLoaded makes requests skip waiting.
        loadedBundleDic[bundleName] = new LoadedAssetBundle()
        {
            Name = bundleName,
            bundle = bundleLoaded,
            IsLoaded = true,
            // should have non-zero value for stable management.
            referenceCount = 1,
        };
    }

    /// <summary>
    /// Resolves the path to a bundle, retains the bundle and its dependencies, and finishes now if
    /// all are loaded or leaves the rest to Update. ParseResourcePath throws for a path absent from
    /// the bundles, and AttachExtension throws for a dotless path whose type has no default
    /// extension.
    /// </summary>
    private void LoadAsyncInternal(string resourcePath, LoadRequestBase request)
    {
        string bundleName, resourceName;
        ParseResourcePath(AttachExtension(resourcePath, request.type), out bundleName, out resourceName);

        string variant;
        // A name that is a variant root is replaced by the full name ConsumeVariants chose.
        if (variantMap.TryGetValue(bundleName, out variant))
        {
            bundleName = variant;
        }

        // Bundles outside the published set complete immediately with a null asset and take no
        // references.
        if (!ownedBundleNamesToHash.ContainsKey(bundleName))
        {
            request.asset = null;
            request.IsDone = true;
            return;
        }

        // set mainbundle name
        request.mainBundleName = bundleName;
		request.ResourceName = resourceName;
        // Makes FinishRequest start LoadAssetAsync instead of loading synchronously.
        request.IsAsync = true;

        // process reference counting
        request.waitingCount = 0;
        // waitingCount counts bundles still downloading. Example: main loaded, two dependencies
        // downloading gives 2; each completion in Update subtracts 1 and the request finishes at
        // 0.
        CheckLoadedBundleAndIncreaseReference(bundleName, request);
        // check dependancies
        var depsWith = GetDepsAndRecord(bundleName);
        // Every dependency gets a reference even if loaded, so LateUpdate can't unload it before
        // the request releases it in FinishRequest or FinishAsyncRequest.
        if (depsWith.Length > 0)
        {
            for (int i = 0; i < depsWith.Length; i++)
            {
                CheckLoadedBundleAndIncreaseReference(depsWith[i], request);
            }
        }

        // last chance
        if (request.waitingCount == 0)
        {
            // all loaded already
            FinishRequest(request);
        }
    }

    /// <summary>
    /// Same retain-and-wait logic as LoadAsyncInternal, but IsAsync stays false so FinishRequest
    /// loads the asset synchronously.
    /// </summary>
    private void LoadSyncInternal(string resourcePath, LoadRequestBase request)
    {
        string bundleName, resourceName;
        ParseResourcePath(AttachExtension(resourcePath, request.type), out bundleName, out resourceName);

        string variant;
        if (variantMap.TryGetValue(bundleName, out variant))
        {
            bundleName = variant;
        }

        if (!ownedBundleNamesToHash.ContainsKey(bundleName))
        {
            request.asset = null;
            request.IsDone = true;
            return;
        }

        // set mainbundle name
        request.mainBundleName = bundleName;
		request.ResourceName = resourceName;

        // process reference counting
        request.waitingCount = 0;
        CheckLoadedBundleAndIncreaseReference(bundleName, request);
        // check dependancies
        var depsWith = GetDepsAndRecord(bundleName);
        if (depsWith.Length > 0)
        {
            for (int i = 0; i < depsWith.Length; i++)
            {
                CheckLoadedBundleAndIncreaseReference(depsWith[i], request);
            }
        }

        // last chance
        if (request.waitingCount == 0)
        {
            // all loaded already
            FinishRequest(request);
        }
        else
        {
            // block until load scene
            var endTime = Time.realtimeSinceStartup + globalNetworkTimeout;
            // Drives Update by hand, polling every 5 ms, because the frame loop can't run while
            // this method blocks; realtimeSinceStartup keeps advancing, so the timeout still
            // expires.
            while (!request.IsDone)
            {
                Update();
                System.Threading.Thread.Sleep(5); 
                // On timeout the loop stops with the request not done and Asset null.
                if (Time.realtimeSinceStartup > endTime)
				{
					break;
				}
            }
        }
    }

    /// <summary>
    /// manifest.GetAllDependencies returns the full dependency set; each name is replaced by its
    /// chosen variant, and the array is computed once per main bundle.
    /// </summary>
    private string[] GetDepsAndRecord(string mainBundleName)
    {
        string[] depsCached;
        if (depandancyMap.TryGetValue(mainBundleName, out depsCached))
        {
            return depsCached;
        }
        var originalDeps = manifest.GetAllDependencies(mainBundleName);

        var deps = new List<string>(originalDeps);
        for (int i = 0; i < deps.Count; i++)
        {
            string var;
            if (variantMap.TryGetValue(deps[i], out var))
            {
                deps[i] = var;
            }
        }

        depandancyMap.Add(mainBundleName, deps.ToArray());
        // Returns the cached array so later lookups and FinishRequest share the same instance.
        return depandancyMap[mainBundleName];
    }

    /// <summary>
    /// Adds one reference to the bundle. If it isn't tracked, starts a cache-or-download with the
    /// published hash and makes the request wait on it. A tracked bundle still loading adds the
    /// request to the waiters, so one download serves every concurrent request.
    /// </summary>
    private void CheckLoadedBundleAndIncreaseReference(string bundleName, LoadRequestBase request)
    {
        LoadedAssetBundle loadedBundle;
        if (!loadedBundleDic.TryGetValue(bundleName, out loadedBundle))
        {
            // not loaded

            if (loadedAssetBundleCache.Count > 0)
            {
                // A pooled entry was recycled at referenceCount 0, so the increment below brings
                // it to 1.
                loadedBundle = loadedAssetBundleCache.Dequeue();
            }
            else
            {
				loadedBundle = new LoadedAssetBundle();
			}

            loadedBundle.Name = bundleName;
            loadedBundle.IncreaseRefCount();
			loadedBundle.bundleWWW = WWW.LoadFromCacheOrDownload(patchBaseUrl + "/" + bundleName, ownedBundleNamesToHash[bundleName]);
         
            loadedBundleDic.Add(bundleName, loadedBundle);
			loadingBundles.Add(loadedBundle);

            request.waitingCount++;
            AddToWaitingRequests(loadedBundle, request);
        }
        else
        {
            loadedBundle.IncreaseRefCount();

            if (!loadedBundle.IsLoaded)
            {
                // loading now
                request.waitingCount++;
                AddToWaitingRequests(loadedBundle, request);
            }
        }
    }

    /// <summary>
    /// A request can be listed under several bundles, once per bundle it waits for.
    /// </summary>
    private void AddToWaitingRequests(LoadedAssetBundle loadedBundle, LoadRequestBase request)
    {
        List<LoadRequestBase> waitingRequestList;
        if (waitingRequests.TryGetValue(loadedBundle, out waitingRequestList))
        {
            waitingRequestList.Add(request);
        }
        else
        {
            if (waitingRequestListCache.Count > 0)
            {
                // Pooled lists were cleared before being enqueued, so only the new request is in
                // it.
                waitingRequestList = waitingRequestListCache.Dequeue();
                waitingRequestList.Add(request);
            }
            else
            {
                waitingRequestList = new List<LoadRequestBase>() { 
                    request
                };
            }
            waitingRequests.Add(loadedBundle, waitingRequestList);
        }
    }

    // input : Animations/a.anim
    // bundleName : _Baked/Common_Gestures/Voila_App_Animation.unity3d
    // resourceName : assets/at_app/co_animationlegacyupdate/examples/animationlegacyscriptswithsinglelayer/voila_app_animation.fbx/voila_app_animation@walk.anim
    private static void ParseResourcePath(string input, out string bundleName, out string resourceName)
    {
		// Example: folder "BundleResources" and input "Animations/a.anim" give the key
		// "assets/bundleresources/tempresources/animations/a.anim". It is lowercased to match the
		// lowercase names GetAllAssetNames returns.
		var tempPath = string.Format("Assets/{0}/TempResources/{1}", instance.bundleResourcesPath, input);
		resourceName = tempPath.ToLower();

        if (!loadNameToBundleNameDic.TryGetValue(resourceName, out bundleName))
        {
            throw new Exception("Object not found from assetbundles : " + input);
        }
    }

    /// <summary>
    /// Any dot anywhere counts as an extension, folder names included. Example: "UI/icon" with
    /// Sprite becomes "UI/icon.png". Types not listed in defaultExtensions need an explicit
    /// extension in the path.
    /// </summary>
    private static string AttachExtension(string input, Type type)
    {
        // skip if input already has extension
        if (input.Contains("."))
        {
            return input;
        }

        // add extension
        string extension;
        if (defaultExtensions.TryGetValue(type, out extension))
        {
            return input + extension;
        }

        // extension not found
        throw new Exception("Type not found");
    }

    private static string RemoveExtension(string input)
    {
        // Cuts everything from the last dot on: "haha/hoho.damn" becomes "haha/hoho".
        return input.Contains(".") ? input.Remove(input.LastIndexOf('.')) : input;
    }

    public static void Test()
    {
        // Logs "haha/hoho.jpeg" unchanged, then "haha/hoho.prefab", then "haha/hoho" twice.
        DBG.Log(AttachExtension("haha/hoho.jpeg", typeof(GameObject)));
        DBG.Log(AttachExtension("haha/hoho", typeof(GameObject)));
        DBG.Log(RemoveExtension("haha/hoho.damn"));
        DBG.Log(RemoveExtension("haha/hoho.haha"));
    }

    private void FinishRequest(LoadRequestBase request)
    {
        // Called only once every bundle the request retained has arrived. If the main bundle
        // failed to load, its bundle is null and the asset becomes null.
        var mainBundle = loadedBundleDic[request.mainBundleName];
        if (request.IsAsync && mainBundle.bundle != null)
        {
			LogIfNeeded("Lead to AssetbundleLoadAsyncRequest : " + request.ResourceName);
			// Component requests are loaded as their GameObject; LoadRequest<T>.Asset then fetches
			// the component. References stay held until FinishAsyncRequest.
			request.assetbundleRequest =  mainBundle.bundle.LoadAssetAsync(request.ResourceName, request.isComponent ? typeof(GameObject) : request.type);
			waitingAsyncRequests.Add(request);
            return;
        }

        
		LogIfNeeded("Finished Request : " + request.ResourceName);
		request.asset = mainBundle.bundle != null ? mainBundle.bundle.LoadAsset(request.ResourceName, request.isComponent ? typeof(GameObject) : request.type) : null;
		
		request.IsDone = true;
		// Releases the one reference taken on the main bundle and on each dependency, balancing
		// CheckLoadedBundleAndIncreaseReference.
		mainBundle.DecreaseRefCount();
		var deps = depandancyMap[request.mainBundleName];
		for (int i = 0; i < deps.Length; i++)
		{
			loadedBundleDic[deps[i]].DecreaseRefCount();
		}
    }

    /// <summary>
    /// Completes a request started with LoadAssetAsync and releases its references, in the same way
    /// as the synchronous branch of FinishRequest.
    /// </summary>
    private void FinishAsyncRequest(LoadRequestBase request)
    {
		LogIfNeeded("Async finished : " + request.ResourceName);
		var mainBundle = loadedBundleDic[request.mainBundleName];
        request.asset = request.assetbundleRequest.asset;
        
        request.IsDone = true;
        mainBundle.DecreaseRefCount();
        var deps = depandancyMap[request.mainBundleName];
        for (int i = 0; i < deps.Length; i++)
        {
            loadedBundleDic[deps[i]].DecreaseRefCount();
        }
    }

    /// <summary>
    /// Runs each frame and also from LoadSyncInternal's wait loop. Moves finished downloads to
    /// loaded, finishes the requests for which that was the last missing bundle, then completes
    /// finished async asset loads.
    /// </summary>
    private void Update()
    {
        /*
         * loading bundle loop 
         */
        if (!keepAssetbundleLoaded)
        {
            for (int i = loadingBundles.Count - 1; i >= 0; i--)
            {
                LoadedAssetBundle loadedBundle = loadingBundles[i];
                if (loadedBundle.bundleWWW.isDone)
                {
                    // bundle finished loading; bundle stays null if it failed
                    loadedBundle.bundle = loadedBundle.bundleWWW.assetBundle;
                    loadedBundle.IsLoaded = true;
                    loadedBundle.bundleWWW.Dispose();
                    loadedBundle.bundleWWW = null;

                    LogIfNeeded("loadedAssetbundle done : " + loadedBundle.Name);

                    loadingBundles.RemoveAt(i);

                    // Every loading bundle has a waiting list, because it was created by a request
                    // that registered on it in the same call.
                    var waitingRequestList = waitingRequests[loadedBundle];
                    waitingRequests.Remove(loadedBundle);
                    // load이 완료된 assetbundle을 기다리고 있던 request들 돌면서 waitingCount 감소
                    for (int j = 0; j < waitingRequestList.Count; j++)
                    {
                        var waitingRequest = waitingRequestList[j];
                        if (waitingRequest.DecreaseWaitingCount())
                        {
                            LogIfNeeded("RequestFinishing : " + waitingRequest.ResourceName);
                            FinishRequest(waitingRequest);
                        }
                    }
                    waitingRequestList.Clear();
                    waitingRequestListCache.Enqueue(waitingRequestList);
                }
            }
        }

        /*
         * Async request loop
         */
        for (int i = waitingAsyncRequests.Count - 1; i >= 0; i--)
        {
            // Iterated backward so RemoveAt after finishing does not skip an entry.
            if (waitingAsyncRequests[i].assetbundleRequest.isDone)
            {
                FinishAsyncRequest(waitingAsyncRequests[i]);
                waitingAsyncRequests.RemoveAt(i);
            }
        }

    }

    /// <summary>
    /// Runs after every Update in the frame. A bundle used only by one sync load is released inside
    /// that load, so it is unloaded in the same frame. Assets already taken from it survive because
    /// Dispose unloads with false.
    /// </summary>
    void LateUpdate()
    {
        if (keepAssetbundleLoaded) return;

        // delete usage 0 bundles here
        foreach (var kv in loadedBundleDic)
        {
            if (kv.Value.referenceCount == 0)
            {
                LogIfNeeded("Removing loadedBundle... loaded : " + kv.Value.IsLoaded + ", name : " + kv.Value.Name);
                keysToRremoveFromLoadedBundleDic.Add(kv.Key);
                kv.Value.Dispose();

                // re using
                kv.Value.Recycle();
                loadedAssetBundleCache.Enqueue(kv.Value);
            }
        }
        for (int i = 0; i < keysToRremoveFromLoadedBundleDic.Count; i++)
        {
            loadedBundleDic.Remove(keysToRremoveFromLoadedBundleDic[i]);
        }
        if (keysToRremoveFromLoadedBundleDic.Count > 0)
        {
            keysToRremoveFromLoadedBundleDic.Clear();
        }
    }
    #endregion

    #region Public API

    public static bool PatchEnabled
    {
        // True while an instance exists; after standalone mode destroys the component, Unity's
        // overloaded equality reports it as null once destruction completes.
        get { return instance != null; }
    }

    /// <summary>
    /// Replaces any earlier manager: its bundles are released and its GameObject destroyed before a
    /// new one is cloned from the "BundleResourcesManager" prefab in Resources. The returned
    /// progress is the caller's yield target.
    /// </summary>
    public static PatchProgress InitializePatch(string patchUrl, bool forceWifiForDownloading = true)
    {
        if (instance != null)
        {
            instance.ReleaseAllAssetBundle();
            Destroy(instance.gameObject);
        }

        instance = (Instantiate(Resources.Load("BundleResourcesManager")) as GameObject).GetComponent<BundleResources>();
        instance.gameObject.hideFlags = HideFlags.HideAndDontSave;

        // Clamps serialized settings so that retry loops run at least once and batches are never
        // empty.
        if (instance.globalRetryCount < 1)
        {
            instance.globalRetryCount = 1;
        }
        if (instance.globalNetworkTimeout < 1f)
        {
            instance.globalNetworkTimeout = 20f;
        }
        if (instance.multiDownloadCount < 1)
        {
            instance.multiDownloadCount = 1;
        }
        timeoutDownload = instance.maxTimeoutDownload;

        DontDestroyOnLoad(instance.gameObject);

        var progress = new PatchProgress();

        // Standalone mode destroys only the component, not its GameObject, and returns progress
        // already Done.
        if (instance.standaloneMode)
        {
            // do nothing for patch
            Destroy(instance);

            progress.ProgressCode = PatchProgressCode.Done;
            progress.GlobalProgress = 1f;
            progress.PerFileProgress = 1f;
            useEditorMode = true;
            return progress;
        }

        // The download runs as a coroutine on the new instance and reports through the shared
        // progress object.
        instance.StartCoroutine(instance.LoadAssetBundles(patchUrl, progress, forceWifiForDownloading));
        return progress;
    }

    /// <summary>
    /// Order: connectivity check, optional ping, wait for Caching, manifest, variant selection,
    /// per-bundle cache load or download, final cache check, then publish. Each abort sets
    /// progress.Aborted, and CheckAborted flips the code to Done so the caller stops waiting.
    /// </summary>
    private IEnumerator LoadAssetBundles(string patchUrl, PatchProgress progress, bool forceWifiForDownloading)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            progress.Aborted = true;
            progress.ErrorCode = PatchErrorCode.NoInternetConnection;
            progress.ErrorString = "NetworkReachablity Mismatch : " + Application.internetReachability;
            if (progress.CheckAborted())
            {
                yield break;
            }
        }

        // patchUrl 은 "/"로 끝나면 안됨.
        if (patchUrl.EndsWith("/"))
        {
            patchUrl = patchUrl.Remove(patchUrl.Length - 1);
        }
        patchBaseUrl = patchUrl;

        var manifestFileName = ManifestBundleFileName; // 매니페스트 파일은 다운로드 큐에서 특별 취급.
        progress.ProgressCode = PatchProgressCode.Initializing;
        if (tryPingFirst)
        {
            yield return StartCoroutine(PingPatchServer(patchUrl, globalNetworkTimeout, progress));
            if (progress.CheckAborted())
            {
                yield break;
            }
        }

        // Wait for the Caching system to be ready
        yield return new WaitUntil(() => Caching.ready);

        Caching.compressionEnabled = compressCache;
        progress.ProgressCode = PatchProgressCode.Checking;
        yield return instance.StartCoroutine(DownloadManifest(patchUrl, manifestFileName, progress));
        if (progress.CheckAborted())
        {
            yield break;
        }

        // Only the chosen variant of each root, plus names without a dot, are downloaded.
        var neededBundleNames = ConsumeVariants(manifest.GetAllAssetBundles());

        // 모든 asset bundle에 대한 hash 정보 얻어옴.
        var bundleNameToHashDic = new Dictionary<string, Hash128>();
        foreach (var bundleName in neededBundleNames)
        {
            bundleNameToHashDic.Add(bundleName, manifest.GetAssetBundleHash(bundleName));
        }

        // 다운로드 큐 돌면서 캐쉬 되어있는지 체크후에 다운로드 요청
        var shouldCheckComplete = false;
        var progressCounter = 0;
        var coroutineList = new List<Coroutine>();
        foreach (var kv in bundleNameToHashDic)
        {
            LogIfNeeded(kv.Key + " checking start");
            progress.ProgressCode = PatchProgressCode.Checking;

            var bundleName = kv.Key;
            var crcHash = kv.Value;

            // Join urls is trouble-ful.
            var downloadUrl = patchUrl + "/" + bundleName;
            // Assetbundle cached
            if (Caching.IsVersionCached(downloadUrl, crcHash))
            {
                progress.isDownloading = false;
                // Progress shows bundles before the current one: with 10 bundles, the fourth shows
                // 3/10 and 0.3.
                progress.GlobalProgress = progressCounter / (float)bundleNameToHashDic.Count;
                progress.ProgressCounter = string.Format("{0}/{1}", progressCounter, bundleNameToHashDic.Count);
                progressCounter++;

                // Loading Work needed(using cache)
                LogIfNeeded(kv.Key + " cached");
                yield return StartCoroutine(DownloadAssetbundle(downloadUrl, bundleName, crcHash, progress));
            }
            else
            {
                shouldCheckComplete = true;
                progress.isDownloading = true;

                // Downloading Work needed
                LogIfNeeded(kv.Key + " not cached");

                // Wi-Fi is required only when something must actually be downloaded; a cached
                // bundle never triggers this abort.
                if (forceWifiForDownloading && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    progress.Aborted = true;
                    progress.ErrorCode = PatchErrorCode.WifiConnectionFaild;
                    progress.ErrorString = "NetworkReachablity Mismatch : " + Application.internetReachability;
                    if (progress.CheckAborted())
                    {
                        yield break;
                    }
                }

                if (!multiDownload)
                {
                    progress.ProgressCode = PatchProgressCode.Downloading;
                    progress.GlobalProgress = progressCounter / (float)bundleNameToHashDic.Count;
                    progress.ProgressCounter = string.Format("{0}/{1}", progressCounter, bundleNameToHashDic.Count);
                    progressCounter++;
                    yield return StartCoroutine(DownloadAssetbundle(downloadUrl, bundleName, crcHash, progress));
                    if (progress.CheckAborted())
                    {
                        yield break;
                    }
                }
                else
                {
                    // Downloads start immediately; once multiDownloadCount are running, each is
                    // awaited in start order. Example: with count 3, bundles 1 to 3 start, then
                    // all three are awaited before bundle 4 starts.
                    coroutineList.Add(StartCoroutine(DownloadAssetbundle(downloadUrl, bundleName, crcHash, progress)));
                    if (multiDownloadCount <= coroutineList.Count)
                    {
                        foreach (var thisCoroutine in coroutineList)
                        {
                            progress.GlobalProgress = progressCounter / (float)bundleNameToHashDic.Count;
                            progress.ProgressCounter = string.Format("{0}/{1}", progressCounter, bundleNameToHashDic.Count);
                            progressCounter++;
                            yield return thisCoroutine;
                        }
                        coroutineList.Clear();

                        if (progress.CheckAborted())
                        {
                            yield break;
                        }
                    }
                }
            }

            if (progress.CheckAborted())
            {
                yield break;
            }
        }

        if (multiDownload)
        {
            // Awaits the last partial batch left after the loop.
            foreach (var thisCoroutine in coroutineList)
            {
                progress.GlobalProgress = progressCounter / (float)bundleNameToHashDic.Count;
                progress.ProgressCounter = string.Format("{0}/{1}", progressCounter, bundleNameToHashDic.Count);
                progressCounter++;
                yield return thisCoroutine;
                
            }
            coroutineList.Clear();

            if (progress.CheckAborted())
            {
                yield break;
            }
        }

        progress.GlobalProgress = 1f;
        progress.ProgressCounter = string.Format("{0}/{1}", bundleNameToHashDic.Count, bundleNameToHashDic.Count);
        progress.ProgressCode = PatchProgressCode.Checking;

        LogIfNeeded("shouldCheckComplete is " + shouldCheckComplete);
        // final check
        if (shouldCheckComplete)
        {
            CheckAllVersionSaflyCached(patchUrl, bundleNameToHashDic, progress);
            if (progress.CheckAborted())
            {
                yield break;
            }
        }

        // Published last, so loads see no bundle until every bundle has been fetched and checked.
        this.ownedBundleNamesToHash = bundleNameToHashDic;
        progress.ProgressCode = PatchProgressCode.Done;
        LogIfNeeded("All Loaded successfully, total count : " + ownedBundleNamesToHash.Count);
    }

    private IEnumerator PingPatchServer(string url, float timeOut, PatchProgress progress)
    {
        // Ping takes an IPv4 address, not a URL, so the patch URL's host is resolved first. A host
        // that does not resolve to one fails like attempts that all time out.
        System.Net.IPAddress[] addresses;
        try
        {
            addresses = Array.FindAll(System.Net.Dns.GetHostAddresses(new Uri(url).Host), a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
        }
        catch (Exception)
        {
            addresses = new System.Net.IPAddress[0];
        }

        // Each attempt pings the first IPv4 address; the loop ends early on the first ping that is
        // done before timeOut.
        for (int globalRetryIndex = 0; addresses.Length > 0 && globalRetryIndex < globalRetryCount; globalRetryIndex++)
        {
            bool timeoutFailed = false;
            var ping = new Ping(addresses[0].ToString());

            var endTime = Time.realtimeSinceStartup + timeOut;
            // wait for download or time out
            yield return new WaitUntil(() =>
            {
                // check download
                if (ping.isDone)
                {
                    return true;
                }

                // check time out
                if (endTime < Time.realtimeSinceStartup)
                {
                    timeoutFailed = true;
                    return true;
                }

                return false;
            });
            ping.DestroyPing();
            if (!timeoutFailed)
            {
                yield break;
            }
        }
        // Reached only when every attempt timed out or the host gave no IPv4 address.
        progress.Aborted = true;
        progress.ErrorCode = PatchErrorCode.PingFailed;
        progress.ErrorString = "Ping timeout to url : " + url;
    }

    /// <summary>
    /// Downloads the manifest. This function should be called coroutined, before download any bundles.
    /// </summary>
    /// <param name="manifestObjectName">Manifest bundle name.</param>

    private IEnumerator DownloadManifest(string baseUrl, string manifestObjectName, PatchProgress progress)
    {
        var downloadUrl = baseUrl + "/" + manifestObjectName;

        // dowload previous assetbundle from server successfully or wait for unitll time out
        for (int globalRetryIndex = 0; globalRetryIndex < globalRetryCount; globalRetryIndex++)
        {
            var waitWWW = new WaitWWW(new WWW(downloadUrl), globalNetworkTimeout, progress, gameObject);
			yield return waitWWW;

			if (waitWWW.Success)
			{
				LogIfNeeded("DownloadManifest success");
                // Reads the manifest from the bundle's first asset, then unloads the bundle with
                // false so that the loaded manifest object survives.
                instance.manifest = waitWWW.Bundle.LoadAsset<AssetBundleManifest>(waitWWW.Bundle.GetAllAssetNames()[0]);
                waitWWW.Bundle.Unload(false);
				yield break;
			}
			LogIfNeeded("DownloadManifest failed count  : " + globalRetryIndex + ", reason : " + waitWWW.Error);
		}
        progress.Aborted = true;
        progress.ErrorCode = PatchErrorCode.ManifestFailed;
        progress.ErrorString = "Getting Manifest failed from url : " + downloadUrl;
    }

    /// <summary>
    /// Downloads the assetbundle. This function should be called coroutined.
    /// </summary>
    /// <param name="assetbundleName">Assetbundle name.</param>
    private IEnumerator DownloadAssetbundle(string downloadUrl, string assetbundleName, Hash128 hash, PatchProgress progress)
    {
		// dowload previous assetbundle from server successfully or wait for unitll time out
		for (int globalRetryIndex = 0; globalRetryIndex < globalRetryCount; globalRetryIndex++)
		{
            var waitWWW = new WaitWWW(WWW.LoadFromCacheOrDownload(downloadUrl, hash), globalNetworkTimeout, progress, base.gameObject, true);
			yield return waitWWW;

			if (waitWWW.Success)
			{
                LogIfNeeded("DownloadAssetbundle success");
                // record asset names to load from cache
				string[] assets = waitWWW.Bundle.GetAllAssetNames();
				foreach (string thisAssetName in assets)
				{
					loadNameToBundleNameDic.Add(thisAssetName, assetbundleName);
				}

                // Record scene path name
                string[] scenes = waitWWW.Bundle.GetAllScenePaths();
                foreach(var thisScene in scenes)
                {
                    // full name abstract
                    string sceneName = GetLastSplitedNode(thisScene, '/').Split('.')[0];

                    // bundle to scene name
                    if(!instance.sceneToAssetBundleDic.ContainsKey(sceneName))
	                {
                        instance.sceneToAssetBundleDic.Add(sceneName, assetbundleName);
	                }

	                instance.sceneFullNameToAssetBundleDic[thisScene] = assetbundleName;
                }

				if (keepAssetbundleLoaded)
				{
					KeepAssetbundleDirect(assetbundleName, waitWWW.Bundle);
				}
				else
				{
                    // Unloads with true, which is possible here because nothing has been loaded
                    // from this bundle yet.
                    waitWWW.Bundle.Unload(true);
				}

                yield break;
            }
            LogIfNeeded("DownloadAssetbundle failed count  : " + globalRetryIndex + ", reason : " + waitWWW.Error);
		}
        progress.Aborted = true;
        progress.ErrorCode = PatchErrorCode.AssetBundleFailed;
        progress.ErrorString = "Getting Assetbundle failed from url : " + downloadUrl;
    }

    /// <summary>
    /// Confirms that each bundle is now in the cache; the first miss aborts, logging cache usage,
    /// free space and the URL.
    /// </summary>
    private void CheckAllVersionSaflyCached(string baseUrl, Dictionary<string, Hash128> bundleNameToHashDic, PatchProgress progress)
    {
        foreach (var kv in bundleNameToHashDic)
        {
            var url = baseUrl + "/" + kv.Key;
            if (!Caching.IsVersionCached(url, kv.Value))
            {
                var log = string.Format("oc:{0},free:{1},max:{2},Url:{3},crc:{4}", Caching.spaceOccupied, Caching.spaceFree, Caching.maximumAvailableDiskSpace, url, kv.Value);
                DBG.LogError(log);

                progress.Aborted = true;
                progress.ErrorCode = PatchErrorCode.NotEnoughSpace;
                progress.ErrorString = log;
                return;
            }
        }
    }

    #endregion

    #region variantHandling

    /// <summary>
    /// Splits dotted names at the last dot into root and suffix, then chooses one suffix per root.
    /// Example: ["ui", "char.hd", "char.sd"] with variants ["sd"] maps char to char.sd and returns
    /// ["ui", "char.sd"].
    /// </summary>
    private IEnumerable<string> ConsumeVariants(string[] allBundleNames)
    {
        // rootName to Nicknames
        var candidateNames = new Dictionary<string, List<string>>();

        var notConsumables = new List<string>();

        // 1. pre-process
        foreach (var name in allBundleNames)
        {
            if (!name.Contains("."))
            {
                // no dot in abname
                notConsumables.Add(name);
                continue;
            }

            var nickName = GetLastSplitedNode(name, '.');
            // Removes the suffix and its dot: "char.hd" minus "hd" and one character gives "char".
            var rootName = name.Remove(name.Length - nickName.Length - 1);
            List<string> nickNames;
            if (candidateNames.TryGetValue(rootName, out nickNames))
            {
                nickNames.Add(nickName);
            }
            else
            {
                nickNames = new List<string>() { nickName };
                candidateNames.Add(rootName, nickNames);
            }
        }

        // 2. choose best match
        foreach (var kv in candidateNames)
        {
            // for intellisense
            var rootName = kv.Key;
            var nicknames = kv.Value;

            string best = string.Empty;

            // find best
            for (int i = 0; i < nicknames.Count; i++)
            {
                if (variants.Contains(nicknames[i]))
                {
                    best = nicknames[i];
                    break;
                }
            }

            // select first variant if nothing choosen
            if (string.IsNullOrEmpty(best))
            {
                // With no suffix of the root in variants, the first one in manifest order is used.
                best = nicknames[0];
            }

            var realName = rootName + "." + best;

            // put in the map 
            variantMap.Add(rootName, realName);

            // and return real names
            notConsumables.Add(realName);
        }

        return notConsumables;
    }
    #endregion

    #region custom classes
    private void LogIfNeeded(string log)
    {
        if (enableLogProgress)
        {
			DBG.Log("[BundleResources] " + log);
        }
    }

    /// <summary>
    /// Returns the text after the last separator, or the whole input if there is none:
    /// "a/b/c.unity" with '/' gives "c.unity".
    /// </summary>
    private static string GetLastSplitedNode(string input, char seperator)
    {
        var result = input.Split(seperator);
        return result[result.Length - 1];
    }

    /// <summary>
    /// Receives WaitWWW's timeout message through SendMessage on this GameObject. WaitWWW has
    /// already restarted its timer, so returning early just continues the wait. Each popup shown
    /// consumes one unit of the budget.
    /// </summary>
    private void OnTimeoutDownloadPatch(WaitWWW www)
    {
        if (RootSingleTone.s_Instance.bPatchTry)
            return;

        if (timeoutDownload <= 0)
            return;

        timeoutDownload -= 1;
        DBG.Log("OnTimeoutDownloadPatch. timeoutDownload : " + timeoutDownload);
        StartCoroutine(coPopupWarning(www));
    }
    private IEnumerator coPopupWarning(WaitWWW www)
    {
        // At zero remaining budget the popup is set to GameQuit. Otherwise it sets bPatchTry,
        // waits until that flag is cleared elsewhere, then gives the download a fresh timeout.
        EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
        if(timeoutDownload <= 0)
        {
            EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.GameQuit, string.Empty);
        }
        else
        {
            EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.PatchWarning, string.Empty);

            RootSingleTone.s_Instance.bPatchTry = true;
            while (RootSingleTone.s_Instance != null && RootSingleTone.s_Instance.bPatchTry)
                yield return null;

            www.ResetTimer();
        }
    }

    /// <summary>
    /// Per-bundle state tracked in loadedBundleDic: an in-flight WWW or a loaded bundle plus a
    /// reference count; objects are pooled via Dispose and Recycle.
    /// </summary>
    private class LoadedAssetBundle
    {
        public string Name;
        public WWW bundleWWW;
        public AssetBundle bundle;
        public int referenceCount;
        private bool disposed = false;

        public LoadedAssetBundle()
        {
        }

        public bool IsLoaded { get; set; }

        public void IncreaseRefCount()
        {
            referenceCount++;
        }

        public void DecreaseRefCount()
        {
            referenceCount--;
        }

        /// <summary>
        /// Idempotent; unloads with false so that assets already taken from the bundle stay alive.
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;

            disposed = true;
            if (bundle != null)
            {
                bundle.Unload(false);
                bundle = null;
            }
            if (bundleWWW != null)
            {
                if (bundleWWW.assetBundle != null)
                {
                    bundleWWW.assetBundle.Unload(false);
                }
                bundleWWW.Dispose();
                bundleWWW = null;
            }
		}

        /// <summary>
        /// Leaves referenceCount alone; pooled objects are recycled only at count 0.
        /// </summary>
        public void Recycle()
        {
            if (!disposed)
            {
                throw new Exception("Not disposed but trying to recycle");
            }
            disposed = false;
            IsLoaded = false;
            Name = string.Empty;
        }
    }

    /// <summary>
    /// Yield instruction around a WWW that ends on completion, error or timeout and exposes the
    /// bundle, success and error. It uses scaled Time.time, so a zero time scale stops its timeout.
    /// </summary>
    private class WaitWWW : CustomYieldInstruction
    {
        private float endTime = 0f;
        private float timeoutDelta;
        private float previousProgress = 0f;

        private PatchProgress progress;
        private WWW wwwOperation;
        private bool timeoutResetWithProgress;
        private GameObject msgReceiver;

        // Propeties
        public string Error { get; private set; }
        public bool Success { get; private set; }
        public AssetBundle Bundle { get; private set; }

        public WaitWWW(WWW www, float timeOut, PatchProgress patchProgress, GameObject msgReceiver, bool checkProgress = false)
        {
            endTime = Time.time + timeOut;
            progress = patchProgress;
            wwwOperation = www;
            previousProgress = 0f;
            timeoutDelta = timeOut;
            timeoutResetWithProgress = checkProgress;
            this.msgReceiver = msgReceiver;
        }

        /// <summary>
        /// Records the current progress as the baseline, so only later changes count as progress.
        /// </summary>
        public void ResetTimer()
        {
            if (wwwOperation != null && !wwwOperation.isDone)
            {
                previousProgress = wwwOperation.progress;
            }
            endTime = Time.time + timeoutDelta;
        }

        /// <summary>
        /// Polled by Unity every frame; true means keep waiting. Success requires a completed
        /// request with a non-null bundle.
        /// </summary>
        public override bool keepWaiting
        {
            get
            {
                // this makes descrete progress
                progress.PerFileProgress = wwwOperation.progress;

                // operation received an complete singal
                if (wwwOperation.isDone)
                {
                    Bundle = wwwOperation.assetBundle;

                    // explicitly set null
                    var www = wwwOperation;
                    wwwOperation = null;

                    // just destroy and release coroutine
                    www.Dispose();

                    Success = Bundle != null;
                    if (!Success)
                    {
                        Error = "No such file found";
                    }
                    return false;
                }
                // operation received an error signal
                else if (!string.IsNullOrEmpty(wwwOperation.error))
                {
                    // handle error and finish coroutine
                    Error = wwwOperation.error;

                    // explicitly set null
                    var www = wwwOperation;
                    wwwOperation = null;

                    // just destroy and release coroutine
                    www.Dispose();

                    Success = false;
                    return false;
                }
                // operation timeout
                else
                {
                    // progress reset timeout
                    if(timeoutResetWithProgress && Mathf.Abs(previousProgress - wwwOperation.progress) > 0f)
                    {
                        ResetTimer();
                    }

                    // normal and just check timeout
                    if (Time.time > endTime)
                    {
                        // With a receiver the timeout only notifies it and restarts the timer, so
                        // it never ends the wait; without one the WWW is disposed and the wait
                        // fails.
                        if(msgReceiver != null)
                        {
                            msgReceiver.SendMessage("OnTimeoutDownloadPatch", this, SendMessageOptions.DontRequireReceiver);
                            ResetTimer();
                        }
                        else
                        {
                            // stop this operation
                            wwwOperation.Dispose();

                            Error = "Operation Timout";
                            Success = false;
                            return false;
                        }
                    }
                }
                return true;
            }
        }
    }

    #region public classes
    /// <summary>
    /// Shared by both load paths. On the Resources path keepWaiting copies resourceRequest's
    /// result, while on the bundle path IsDone and asset are set by FinishRequest or
    /// FinishAsyncRequest.
    /// </summary>
    public class LoadRequestBase : CustomYieldInstruction
    {
        public AssetBundleRequest assetbundleRequest;
        public ResourceRequest resourceRequest;
        public bool isComponent;
        public bool isScene;
        public string ResourceName;
        public UnityEngine.Object asset;

        public int waitingCount;
        public bool IsDone;

        public bool IsAsync;
        public string mainBundleName;
        public Type type;

        public void IncreaseWaitingCount()
        {
            waitingCount++;
        }

        /// <summary>
        /// True only on the decrement that reaches exactly 0, which is when Update finishes the
        /// request.
        /// </summary>
        public bool DecreaseWaitingCount()
        {
            waitingCount--;
            return waitingCount == 0;
        }

        public override bool keepWaiting
        {
            get
            {
                // Rechecked on every poll, so a request issued on the Resources path depends on no
                // manager existing while it is awaited.
                if(!PatchEnabled)
                {
                    IsDone = resourceRequest.isDone;
                    if(IsDone)
                    {
                        asset = resourceRequest.asset;
                    }
                }
                return !IsDone;
            }
        }
    }

    public class LoadRequest<T> : LoadRequestBase
        where T : UnityEngine.Object
    {
        public LoadRequest()
        {
            type = typeof(T);
			// True for Component subclasses, which are stored as GameObject prefabs and loaded as
			// such.
			isComponent = typeof(Component).IsAssignableFrom(type);
		}
        public T Asset
        {
            get
            {
                // Example: LoadRequest<Image> loads the GameObject, and Asset returns its Image
                // component, or null if there is none.
                if (isComponent && asset != null)
                {
                    return (asset as GameObject).GetComponent<T>();
                }
                else
                {
                    return asset as T;
                }
            }
        }
    }

    /// <summary>
    /// Set together with Aborted to tell the caller why the patch stopped.
    /// </summary>
    public enum PatchErrorCode
    {
        None = 0,
        PingFailed,
        ManifestFailed,
        AssetBundleFailed,
        WifiConnectionFaild,
        NoInternetConnection,
        NotEnoughSpace,
    }

    public enum PatchProgressCode
    {
        Initializing = 0,
        Checking,
        Downloading,
        Done
    }

    /// <summary>
    /// Yield target for patch callers: keeps waiting until ProgressCode is Done, which happens on
    /// success or through CheckAborted. isDownloading is true while the bundle currently handled
    /// was not in the cache.
    /// </summary>
    public class PatchProgress : CustomYieldInstruction
    {
        public bool isDownloading = false;

        public PatchProgress()
        {
        }

        public bool Aborted { get; set; }
        public string ErrorString { get; set; }
        public PatchErrorCode ErrorCode { get; set; }
        public float PerFileProgress { get; set; }
        public float GlobalProgress { get; set; }
        public string ProgressCounter { get; set; }
        public PatchProgressCode ProgressCode { get; set; }

        /// <summary>
        /// Turns an abort into Done so that a coroutine yielding on this object resumes and can
        /// read the error.
        /// </summary>
        public bool CheckAborted()
        {
            if (Aborted)
            {
                ProgressCode = PatchProgressCode.Done;
            }
            return Aborted;
        }

        public override bool keepWaiting
        {
            get
            {
                return ProgressCode != PatchProgressCode.Done;
            }
        }
    }
    #endregion
    #endregion
}
