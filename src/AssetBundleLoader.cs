using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Privador;

public class AssetBundleLoader : MonoBehaviour
{
	public const string wareHouseURL = "http://content.example/Akira/warehouse.unity3d";

	public List<GameConsts.Enums.Scenes> scenesDownloaded = new List<GameConsts.Enums.Scenes>();

	private void Start()
	{
		// The version number is compared with the cached copy, so raising 4 makes clients download
		// the bundle again instead of reusing the cached one.
		StartCoroutine(DownloadAssetBundle(wareHouseURL, 4));
	}

	IEnumerator DownloadAssetBundle(string url, int version)
	{
		// Wait for the Caching system to be ready
		while (!Caching.ready)
		{
			yield return null;
		}

		// Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
		using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
		{
			yield return www;

			if (www.error != null)
			{
				// Throwing ends the coroutine here, so the success log below only runs for a
				// download without an error.
				throw new System.Exception("<color=red>[ASSET BUNDLE MSG] - Asset Bundle download error " + www.error);
			}

			AssetBundle bundle = www.assetBundle;

			Debug.Log("<color=green>[ASSET BUNDLE MSG] - Scene is available");

		} // memory is freed from the web stream (www.Dispose() gets called implicitly)

		yield return null;
	}
}
