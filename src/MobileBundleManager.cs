using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MobileBundleManager : BundlesManager
{
	/// <summary>
	/// Starts at 1 against a target of 0, so any request that completes before autoload_bundles
	/// runs sets is_loaded. autoload_bundles resets both to 0.
	/// </summary>
	private uint autoloaded_bundles_size		= 1;
	private uint bundles_to_autoload_size 		= 0;
	
	// bundles have been loaded to offline storage, but has not been loaded to full storage
	// for example because tere was network error
	// this bundles size should be added to 100% of progress bundle
	private uint delayed_size					= 0;
	// whether all bundles are loaded
	static bool is_loaded						= false;
	// whether connected to network server and can load new bundles
	protected static bool is_on_line			= false;

	
	public override void Start()
	{
		// stop all loading streams, delete it
		foreach(RtsWWW www in loading_streams.Values)
		{
			if(www != null)
			{
				if(www.isDone && www.assetBundle != null) www.assetBundle.Unload(false);
				www.Dispose();
			}
		}
		loading_streams.Clear();
		
		base.Start();
	}
	
	// start to load bundle in network thread
	protected override IEnumerator start_downloading()
	{
		while(!UnityEngine.Caching.ready) {
			yield return null;
		}

		while(true)
		{
			if(assets_requests.Count == 0)
			{
				yield return new WaitForEndOfFrame();
				continue;
			}
			
			AssetRequest asset_request 			= assets_requests[0];
			assets_requests.RemoveAt(0);
			
			if(is_already_loading(asset_request)) continue;
			
			BundleInfo bundle_info				= GetBundleInfo(asset_request);
			asset_request.bundle_info				= bundle_info;

			RtsWWW www							= new RtsWWW();
			www.LoadBundle(asset_request);
			loading_streams.Add(asset_request, www);
			
			// wait until data will be recieved
			while(!www.isDone) yield return new WaitForEndOfFrame();
			
			// if can't download bundle now, but can do it later - add to callbacks
			if(!string.IsNullOrEmpty(www.error) && www.isTimeout() && asset_request.can_be_delayed())
			{
				RtsDebug.Log("Bundle", "[" + bundle_info.Type + "] " + asset_request.GetUrl() + " " + www.error + ", adding to delayed");
				add_delayed_stream(asset_request, www);
				delayed_size							+= bundle_info.Size;
				continue;
			}
			
			
			
			process_asset_request_completed(asset_request, www);
			loading_streams.Remove(asset_request);
			www.Dispose();
			
			if(callbacks.ContainsKey(asset_request.bundle_name))
				callbacks.Remove(asset_request.bundle_name);

			// is_loaded is static, so it is shared by all instances, and autoload_bundles does not
			// clear it.
			if(autoloaded_bundles_size + delayed_size >= bundles_to_autoload_size)
				is_loaded = true;
		}	
		
	}
	
	// bundle load completed
	// if there is errors log and create dialog
	// else save bytes and unload bundle from memory
	protected override void process_asset_request_completed(AssetRequest asset_request, RtsWWW www)
	{
		if(!string.IsNullOrEmpty(www.error))
		{
			string	error = www.error;
			RtsDebug.Log("Bundle", " " + www.url + " " + error);
			// If bundle was added to delayed - remove it from delayed
			if(asset_request.delayed)
			{
				BundleInfo bundle_info	= GetBundleInfo(asset_request);
				// Takes back the size added when the request was delayed, so a retried bundle is
				// not counted twice.
				delayed_size					-= bundle_info.Size;
				asset_request.delayed				= false;
			}
			if(on_bundle_load_failed != null)
				on_bundle_load_failed(www.error, asset_request.request);
			// A failed request goes to the end of the queue and is retried with no limit.
			assets_requests.Add(asset_request);
		}
		else
		{
			www.SaveBinaryBundle();
			PreloaderOfflineDialog.close_all(true);
			
			on_asset_bundle_recieved(asset_request, www);
			BundleInfo bundle_info	= GetBundleInfo(asset_request);
			// Only non-delayed bundles that finish before loading is complete count toward
			// autoload progress.
			if(is_loaded == false && asset_request.delayed == false)
			{
				autoloaded_bundles_size					+= bundle_info.Size;
			}
			www.Unload(false);
		}
		
		
	}
	
	public float total_progress{
		get{
			// For a target of 1000, 400 loaded and 200 delayed, this gives 0.6 while real_progress
			// gives 0.4. With a target of 0 and is_loaded false, the float division gives NaN.
			return is_loaded ? 1 : (float)(LoadedBundlesSize + delayed_size) / (float)BundlesToLoadSize;
		}
	}
	
	public float real_progress{
		get{
			return is_loaded ? 1 : (float)LoadedBundlesSize / (float)BundlesToLoadSize;
		}
	}
	
	public uint BundlesToLoadSize{
		get{
			return bundles_to_autoload_size;
		}
	}

	// loaded bundles size = loaded bundles from all prev sessions
	public uint LoadedBundlesSize{
		get{
			uint   loaded_size = 0;
			
			foreach(KeyValuePair<AssetRequest, RtsWWW> pair in loading_streams)
			{
				RtsWWW www 					 = pair.Value;
				AssetRequest asset_request	 = pair.Key;
				BundleInfo bundle_info		 = GetBundleInfo(asset_request);
				if(!string.IsNullOrEmpty(www.error))
				{
					continue;
				}
				
				// Counts partly downloaded streams. For example, a 300-byte bundle at progress 0.5
				// adds 150. Streams with an error add nothing.
				loaded_size		+= (uint)Mathf.FloorToInt(bundle_info.Size * www.progress);
			}
			return autoloaded_bundles_size + loaded_size;
		}
	}
	
	// Check if all bundles are cached, if no - load thems
	public void autoload_bundles()
	{
		// reset vars to autoload
		bundles_to_autoload_size	= 0;
		autoloaded_bundles_size		= 0;
		delayed_size				= 0;

		StartCoroutine(check_cached_bundles());
	}
	
	private IEnumerator check_cached_bundles()
	{
		// id bundle is not cached, add it to bundles to autoload
		while(!UnityEngine.Caching.ready) {
			yield return null;
		}

		foreach(KeyValuePair<string, BundleInfo> pair in BundlesList.bundles_info[platform])
		{
			BundleInfo bundle_info	= pair.Value;
			AssetRequest asset_request			= new AssetRequest(pair.Key, true);
			asset_request.bundle_info = bundle_info;
			
			// A bundle for which check_bundle_lang returns true is neither requested nor counted.
			if(check_bundle_lang(bundle_info.Lang))
				continue;

			if(!asset_request.isCached())
			{
				request(asset_request);
				bundles_to_autoload_size += bundle_info.Size;
			}
		}
		
		// all bundles are loaded
		if(bundles_to_autoload_size == 0)
			is_loaded		= true;
	}

    public bool IsLoaded{
		get{
			return is_loaded;
		}
	}
}
