/*
 * Splits a request string of the form "bundle:asset" into bundle and asset names, then uses
 * bundle_info to build the download URL, the local save path and the cache check. BINARY entries
 * get a URL with a version query and are stored as plain files under the application save path.
 * BUNDLE entries use a ".unity3d" URL and Unity's version cache. Any other type gives empty
 * strings and false. bundle_info starts as BundleInfo.Empty, so it must be assigned before these
 * methods give useful results.
 */
using System;
using System.IO;
using UnityEngine;

public class AssetRequest
{
    public string request;
    public string asset_name;
    public string bundle_name;
    public bool cache_asset;
    public bool delayed;

    public BundleInfo bundle_info;

    public AssetRequest(string request, bool cache_asset = true)
    {
        this.request = request;
        this.cache_asset = cache_asset;
        delayed = false;
        // For example, "units:tank" gives asset_name "tank" and bundle_name "units", while "units"
        // alone gives an empty asset_name.
        asset_name = get_asset_name(request);
        bundle_name = get_bundle_name(request);
        bundle_info = BundleInfo.Empty;
    }

    public string GetUrl()
    {
        switch (bundle_info.Type)
        {
            case BundleInfo.BUNDLE_TYPE.BINARY:
                return BundlesManager.Instance.bundle_server_url + bundle_name + "?version=" + bundle_info.Version;
            case BundleInfo.BUNDLE_TYPE.BUNDLE:
                return BundlesManager.Instance.bundle_server_url + bundle_name + ".unity3d";
        }
        return string.Empty;
    }

    public string get_save_path()
    {
        switch (bundle_info.Type)
        {
            case BundleInfo.BUNDLE_TYPE.BINARY:
                return BundlesManager.Instance.application_save_path + "/" + bundle_name;
            case BundleInfo.BUNDLE_TYPE.BUNDLE:
                Debug.LogWarning("Generic bundles can't be saved to disk");
                return string.Empty;
        }
        return string.Empty;
    }

    /// <summary>
    /// Checks if bundle is local file in persistent data folder
    /// </summary>
    /// <returns></returns>
    public bool isCached()
    {
        switch (bundle_info.Type)
        {
            case BundleInfo.BUNDLE_TYPE.BINARY:
                // A BINARY entry counts as cached when a file already exists at its save path.
                return File.Exists(get_save_path());
            case BundleInfo.BUNDLE_TYPE.BUNDLE:
                return Caching.IsVersionCached(GetUrl(), bundle_info.Version);
        }
        return false;
    }

    //checks if bundle canot loaded to sdcard and can be delayed
    public bool can_be_delayed()
    {
        // Only BINARY returns false; every other type, including the unset Empty info, can be
        // delayed.
        if (bundle_info.Type == BundleInfo.BUNDLE_TYPE.BINARY) 
            return false;
        return true;
    }

    //cut : from bundle path
    public static string get_asset_name(string bundle)
    {
        if (!bundle.Contains(":"))
            return string.Empty;
        // Only the first colon splits, so "a:b:c" gives asset "b:c" and bundle "a".
        return bundle.Substring(bundle.IndexOf(":") + 1);
    }

    public static string get_bundle_name(string bundle)
    {
        if (bundle.Contains(":"))
            bundle = bundle.Substring(0, bundle.IndexOf(":"));
        return bundle;
    }
}
