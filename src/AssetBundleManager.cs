using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps downloaded asset bundles in memory by url and version.
/// </summary>
public static class AssetBundleManager
{
    private static Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

    public static AssetBundle getAssetBundle(string url, int version)
    {
        AssetBundle bundle;
        _bundles.TryGetValue(url + "_" + version, out bundle);
        return bundle;
    }

    public static void AddAssetBundle(string url, int version, AssetBundle bundle)
    {
        _bundles[url + "_" + version] = bundle;
    }
}
