using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manage Requests collection and load assets from non local resources via www class
/// </summary>
public class BundlesManager : MonoBehaviour
{

    /// <summary>
    /// The key is the full request string, so a named asset is cached as "bundle:asset".
    /// </summary>
    protected static Dictionary<string, UnityEngine.Object> objects = new Dictionary<string, UnityEngine.Object>(); //precached object loaded from bundles (key = bundle:asset_name)
    protected static Dictionary<AssetRequest, RtsWWW> loading_streams = new Dictionary<AssetRequest, RtsWWW>(); //loading via www class asset bundles or files

    //requests which can't be downloaded at the moment because of outgoing connection restrictions (e.g. steam game launcher or hamachi)
    //then they transfer to delayed srtreams and wait until connection unfreezes
    protected static Dictionary<AssetRequest, RtsWWW> delayed_streams = new Dictionary<AssetRequest, RtsWWW>(); 
    protected Dictionary<string, List<BundleCallbackData>> callbacks = new Dictionary<string, List<BundleCallbackData>>(); //bundle on load callbacks
    protected static List<AssetRequest> assets_requests = new List<AssetRequest>(); //requests collection
    /// <summary>
    /// Each coroutine handles one request at a time, so at most five downloads are in
    /// loading_streams at once. Delayed streams are not counted.
    /// </summary>
    private int coroutine_count = 5; //number of parallel loading streams

    protected string _server_url = string.Empty;

    /// <summary>
    /// current server url of static files (pictures, musics, bundles, etc)
    /// </summary>
    public string static_server_url
    {
        get       
        {
            // The server is chosen once and then cached. The same device id maps to the same entry
            // for as long as its string hash is unchanged.
            if (string.IsNullOrEmpty(_server_url))
            {
                //general `random` (based on persistent device id)
                long mult_hash = SystemInfo.deviceUniqueIdentifier.GetHashCode();

                // A negative hash leaves a negative remainder, which Abs turns into a valid index:
                // with hash -7 and 3 servers, -7 % 3 = -1, giving index 1.
                int ind = Math.Abs((int)(mult_hash % SharedConfig.static_servers.Length));
                _server_url = SharedConfig.static_servers[ind];

                RtsDebug.Log("Bundle", "Selected server " + _server_url, null);
            }
            return _server_url;
        }
    }

    /// <summary>
    /// get server url bundles path
    /// </summary>
    public string bundle_server_url
    {
        // The platform is appended directly, so server entries need a trailing slash. The result
        // looks like "<server>android/".
        get { return static_server_url + platform + "/"; }
    }
    protected int delayed_streams_check_delay = 10; 
    protected string platform = "android";
    public OnBundleLoadFailed on_bundle_load_failed;
    public static UnityEngine.Material loading_material;

    public static BundlesManager Instance;

    /// <summary>
    /// AssetRequest.GetUrl and get_save_path read this static, so the most recently constructed
    /// manager is the one used.
    /// </summary>
    public BundlesManager()
    {
        Instance = this;
    }

    /// <summary>
    /// get path to download cache of device
    /// </summary>
    public string application_save_path
    {
        get { return Application.persistentDataPath; }
    }

    /// <summary>
    /// check if asset exists
    /// </summary>
    /// <param name="asset_request"></param>
    /// <returns></returns>
    public bool contains(AssetRequest asset_request)
    {
        return objects.ContainsKey(asset_request.request);
    }

    /// <summary>
    /// get cached instantiated prefab 
    /// </summary>
    /// <param name="asset_request"></param>
    /// <returns></returns>
    public GameObject get_instatinated_prefab(AssetRequest asset_request)
    {
        return null;
    }

    /// <summary>
    /// get object by request
    /// </summary>
    /// <param name="asset_request"></param>
    /// <returns></returns>
    public UnityEngine.Object get_object(AssetRequest asset_request)
    {
        return objects[asset_request.request];
    }

    /// <summary>
    /// add request to the loading queue
    /// </summary>
    /// <param name="asset_request"></param>
    /// <param name="callback"></param>
    public void request(AssetRequest asset_request, OnBudleLoadDelegate callback = null)
    {
        // Throws for a request that is already cached, so callers check contains or use get_object
        // first.
        if (contains(asset_request)) throw new Exception("Double loading of same bundle");

        // Only the first request for a bundle name is queued. Later requests for other assets in
        // the same bundle only add callbacks, and the same download serves them.
        if (!callbacks.ContainsKey(asset_request.bundle_name))
        {
            callbacks[asset_request.bundle_name] = new List<BundleCallbackData>();
            // AssetRequest does not override Equals, so IndexOf only finds this exact instance.
            if (assets_requests.IndexOf(asset_request) == -1) assets_requests.Add(asset_request);
        }

        if (callback != null) callbacks[asset_request.bundle_name].Add(new BundleCallbackData(callback, asset_request.asset_name));
    }

    public void init()
    {        
    }        

    public virtual void Start()
    {
        loading_material = Resources.Load("Prefubs/Misc/loading_material") as Material;
        for (int i = 0; i < coroutine_count; i++)
        {
            StartCoroutine(start_downloading());
        }
        StartCoroutine(check_delayed_streams());
    }    

    /// <summary>
    /// Requests wait until Caching is ready before any download starts.
    /// </summary>
    protected virtual IEnumerator start_downloading()
    {
        while (!Caching.ready) yield return null;

        while (true)
        {
            if (assets_requests.Count == 0)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            // Requests are taken in FIFO order.
            AssetRequest asset_request = assets_requests[0];
            assets_requests.RemoveAt(0);

            //set bundle info with type and server version
            BundleInfo bundle_info = GetBundleInfo(asset_request);
            // bundle_info must be set before the language check and before LoadBundle builds the
            // URL from it. Skipped requests are dropped from the queue without a callback.
            asset_request.bundle_info = bundle_info;

            //skip bundle with embedded language if it`s not a current language
            if (check_bundle_lang(bundle_info.Lang) || is_already_loading(asset_request)) continue;

            //create request
            RtsWWW www = new RtsWWW();
            www.lifetime = Double.MaxValue;

            www.LoadBundle(asset_request);
            // The stream is registered before the first yield, so the other coroutines see it
            // through is_already_loading.
            loading_streams.Add(asset_request, www);

            //wait until complete or failed
            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            //if error occured try delayed download on streams timeout error
            if ((string.IsNullOrEmpty(www.error) == false) && www.isTimeout() && asset_request.can_be_delayed())
            {
                // Only timeouts on requests that can be delayed get here. The stream stays open,
                // and its callbacks stay registered until check_delayed_streams finishes it.
                add_delayed_stream(asset_request, www);
                continue;
            }

            process_asset_request_completed(asset_request, www);
            loading_streams.Remove(asset_request);
            www.Dispose();
            if (callbacks.ContainsKey(asset_request.bundle_name)) callbacks.Remove(asset_request.bundle_name);
        }
    }

    protected bool is_already_loading(AssetRequest request)
    { 
        return loading_streams.ContainsKey(request) || delayed_streams.ContainsKey(request);
    }

    /// <summary>
    /// transfers failed request to delayed stream for trying to download than later
    /// </summary>
    /// <param name="request"></param>
    /// <param name="failed_stream"></param>
    protected void add_delayed_stream(AssetRequest request, RtsWWW failed_stream)
    {        
        failed_stream.resetTimeout(); //IMPORTANT - reset timeout
        failed_stream.lifetime = float.MaxValue;
        request.delayed = true;
        delayed_streams[request] = failed_stream;
        // The request is still reported by is_already_loading through delayed_streams.
        loading_streams.Remove(request);        
    }    

    protected BundleInfo GetBundleInfo(AssetRequest r)
    {
        // The platform key must exist in bundles_info. An unknown bundle name gets
        // BundleInfo.Empty.
        if (BundlesList.bundles_info[platform].ContainsKey(r.bundle_name))
            return BundlesList.bundles_info[platform][r.bundle_name];
        return BundleInfo.Empty;
    }

    protected bool check_bundle_lang(string lang)
    {
        // Returns true when the bundle should be skipped. A bundle with no language is loaded for
        // every language.
        if (string.IsNullOrEmpty(lang) == false && lang != LanguageManager.current_lang)
            return true;
        return false;
    }

    protected virtual void process_asset_request_completed(AssetRequest asset_request, RtsWWW www)
    {
        if (www.error != null)
        {
            RtsDebug.Log("Bundle",  www.url + " " + www.error,null);                          
            if (on_bundle_load_failed != null)
                on_bundle_load_failed(www.error, asset_request.request);            
        } 
        else
        {
            // The binary copy is saved before any callback runs.
            www.SaveBinaryBundle();

            //call onload callback
            on_asset_bundle_recieved(asset_request, www);
            // Unload(false) frees the bundle but keeps alive the objects already handed to
            // callbacks and the cache.
            www.Unload(false);
        }
    }
    protected virtual void on_asset_bundle_recieved(AssetRequest asset_request, RtsWWW www)
    {
        if (callbacks.ContainsKey(asset_request.bundle_name))
        {
            try
            {
                // An exception in one callback stops the remaining ones for this bundle. It is
                // logged, and the bundle's callbacks are removed either way.
                for(int i = 0; i < callbacks[asset_request.bundle_name].Count; i++)
                {
                    BundleCallbackData bc = callbacks[asset_request.bundle_name][i];
                    if (string.IsNullOrEmpty(bc.asset_name))
                    {
                        bc.callback(www.assetBundle.mainAsset);
                        // The main asset is cached under the bundle name, and named assets
                        // under "bundle:asset".
                        if (asset_request.cache_asset)
                            objects[asset_request.bundle_name] = www.assetBundle.mainAsset;
                    }
                    else
                    {
                        var obj = www.assetBundle.Load(bc.asset_name);
                        bc.callback(obj);
                        if (asset_request.cache_asset)
                            objects[asset_request.bundle_name + ":" + bc.asset_name] = obj;
                    }
                }
            }
            catch (Exception e)
            {
                RtsDebug.Log("Bundle",  www.url + " " + e,null);
            }
            callbacks.Remove(asset_request.bundle_name);
        }
    }
    
    protected IEnumerator check_delayed_streams()
    {
        // Finished requests are collected first and removed after the loop, because a dictionary
        // cannot change while it is enumerated. The check runs every delayed_streams_check_delay
        // seconds.
        List<AssetRequest> completed_requests = new List<AssetRequest>();
        while(true)
        {
            foreach(KeyValuePair<AssetRequest, RtsWWW> pair in delayed_streams)
            {
                AssetRequest request = pair.Key;
                RtsWWW www = pair.Value;
                if (www.isDone)
                {
                    process_asset_request_completed(request, www);
                    if (callbacks.ContainsKey(request.bundle_name)) callbacks.Remove(request.bundle_name);
                    completed_requests.Add(request);
                }
            }

            foreach (AssetRequest request in completed_requests)
                delayed_streams.Remove(request);
            completed_requests.Clear();

            yield return new WaitForSeconds(delayed_streams_check_delay);
        }
    }
}
