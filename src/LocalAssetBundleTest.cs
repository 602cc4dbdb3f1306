using UnityEngine;

/// <summary>
/// Loads an asset bundle stored as a TextAsset and logs the path of every asset in it.
/// </summary>
public class LocalAssetBundleTest : MonoBehaviour {

	public TextAsset fileAsText;

	// Use this for initialization
	void Start () {
		LoadAssetBundle ();
	}

	private void LoadAssetBundle(){
		// Nothing happens without an assigned asset.
		if (fileAsText != null) {
			// Works on a copy of the TextAsset bytes.
			byte[] bytes = fileAsText.bytes.Clone () as byte[];
			AssetBundleCreateRequest abcr = AssetBundle.CreateFromMemory (bytes);
			abcr.assetBundle.LoadAllAssets ();
			string[] myAssetBundleAssetNames = abcr.assetBundle.GetAllAssetNames ();
			for (int i = 0; i < myAssetBundleAssetNames.Length; i++) {
				Debug.Log("ASSET PATH : "+myAssetBundleAssetNames[i]);
			}
			// The loaded assets stay; the bundle is let go so it can be loaded again.
			abcr.assetBundle.Unload(false);
		}
	}
}
