using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.UI;
using static Privador.GameConsts;
using Privador;

/// <summary>
/// Shows whether one location is available. BasketBall is available from the start. Every other
/// location loads its asset bundle, using the link and version from the remote config when there is
/// one, or else the locally stored URL_VERSION value.
/// </summary>
public class SceneDownloader : MonoBehaviour {

	public Enums.Scenes sceneID = Enums.Scenes.NONE;
	public Image filler;
	public bool saveURLLocally;
	public string associatedURL = string.Empty;

	private bool _isSceneAvailable;
	private JSONNode _parsedAssetBundlesData;
	private WWW www;
	private GameObject _loadingCircle;
	private Image _locationImage;
	private GameObject _internetWarning;
	private bool _startFiller;

	/// <summary>
	/// Determines whether this instance is scene available.
	/// </summary>
	/// <value><c>true</c> if this instance is scene available; otherwise, <c>false</c>.</value>
	public bool IsSceneAvailable {
		// Setting true registers the scene with LocationManager on every set, before the flag is
		// stored. Setting false only clears the flag.
		set {
			if (value)
			{
				SingleTon<LocationManager>.Instance.AddLocation(sceneID);
			}
			_isSceneAvailable = value;
		}
		get {
			return _isSceneAvailable;
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start() {
		_loadingCircle = GlobalHelper.FindChildGameObject (transform, "LoadingCircle");
		_locationImage = GetComponent<Image>();
		_internetWarning = GlobalHelper.FindChildGameObject (transform, "InternetWarning");
		//Basketball will be default inside the game.
		if(saveURLLocally && !SaveManager.HasKey(sceneID.ToString() + "Bundle")) {
			// Seeds the stored fallback as URL_VERSION with version 1, e.g. "X_1". This happens
			// only when no value exists, so a version saved by a later download is kept.
			SaveManager.SetString (sceneID.ToString() + "Bundle", associatedURL + "_" + 1);
		}
		// BasketBall is never downloaded.
		if (sceneID == Enums.Scenes.BasketBall) {
			IsSceneAvailable = true;
		} else {
			StartDownload ();
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update() {
		if (filler && filler.transform.parent.gameObject.activeSelf) {
			filler.fillAmount = GetDownloadProgress;
		}
	}

	/// <summary>
	/// Starts the download.
	/// </summary>
	public void StartDownload () {
		if (LevelSelection.GetInstance().IsLocationBaught(sceneID)) {
			if(_loadingCircle) {
				_loadingCircle.SetActive (true);
			}
			if(_locationImage) {
				_locationImage.CrossFadeAlpha (0.5f, 0.0f, true);
			}
		}
		StartCoroutine ("InitiateDownload");
	}

	/// <summary>
	/// Initiates the download.
	/// </summary>
	/// <returns>The download.</returns>
	private IEnumerator InitiateDownload () {
		// Waits for ReadConfig so _parsedAssetBundlesData is settled before the bundle source is
		// chosen.
		yield return StartCoroutine ("ReadConfig");
		string currentSceneURL = string.Empty;
		int version = 0;
		if(_parsedAssetBundlesData != null && _parsedAssetBundlesData.Count > 0) {
			//Scene is playing for the first time
			currentSceneURL = _parsedAssetBundlesData["link"].ToString();
			version = _parsedAssetBundlesData["version"].AsInt;
		} else {
			//Scene has been played before....You have the bundle url in locally stored
			// as URL_VERSION; the version follows the last underscore, and without one there is
			// no version.
			string data = SaveManager.GetString(sceneID.ToString() + "Bundle");
			int versionAt = data.LastIndexOf('_');
			currentSceneURL = versionAt < 0 ? data : data.Substring(0, versionAt);
			// Example: "X_3" gives URL "X" and version 3. Convert.ToInt16 throws on a suffix that
			// is not a number or is above 32767.
			version = versionAt < 0 ? 0 : Convert.ToInt16(data.Substring(versionAt + 1));
		}
		// The JSON node's ToString() keeps the quotes around the link, so they are stripped here.
		currentSceneURL = currentSceneURL.Replace ("\"", string.Empty);
		// Only a bought location is downloaded; otherwise the scene stays unavailable.
		if(LevelSelection.GetInstance().IsLocationBaught(sceneID)) {
			Debug.LogWarning ("[ASSET BUNDLE DOWNLOAD] - Download started for URL : " + currentSceneURL + " with VERSION : " + version);
			StartCoroutine(DownloadAssetBundle (currentSceneURL, version)); 
		}
		yield return null;
	}

	/// <summary>
	/// Downloads the asset bundle.
	/// </summary>
	/// <returns>The asset bundle.</returns>
	/// <param name="url">URL.</param>
	/// <param name="version">Version.</param>
	private IEnumerator DownloadAssetBundle(string url, int version) {
		ResetUI ();
		// A bundle that AssetBundleManager already holds for this URL and version is reused
		// without touching the cache.
		AssetBundle bundle = AssetBundleManager.getAssetBundle (url, version);
		if(bundle != null) {
			IsSceneAvailable = true;
			yield break;
		}
		// LoadFromCacheOrDownload needs the cache to be ready first.
		while (!Caching.ready) {
			yield return null;
		}
		using(www = WWW.LoadFromCacheOrDownload(url, version)) {
			if(filler &&  !filler.transform.parent.gameObject.activeSelf) {
				filler.transform.parent.gameObject.SetActive (true);
			}
			yield return www;
			if(!string.IsNullOrEmpty(www.error)) {
				if(filler &&  filler.transform.parent.gameObject.activeSelf) {
					filler.transform.parent.gameObject.SetActive (false);
				}
				if(_internetWarning && !_internetWarning.activeSelf) {
					if(_locationImage) {
						_locationImage.CrossFadeAlpha (0.5f, 0.0f, true);
					}
					_internetWarning.SetActive (true);
				}
				// Throwing ends this coroutine after the warning is shown, so nothing is saved and
				// IsSceneAvailable is left unchanged.
				throw new Exception("<color=red>[ASSET BUNDLE MSG] - Asset Bundle download error </color>" + www.error);
			}
			// The value is stored only after a successful download, so the fallback path reuses
			// the last URL and version that loaded.
			SaveManager.SetString (sceneID.ToString() + "Bundle", url + "_" + version);
			if(_internetWarning && _internetWarning.activeSelf) {
				_internetWarning.SetActive (false);
			}
			bundle = www.assetBundle;	
			AssetBundleManager.AddAssetBundle(url, version, bundle);
			IsSceneAvailable = true;
			if(filler) {
				filler.transform.parent.gameObject.SetActive (false);
			}
			Debug.Log ("<color=green>[ASSET BUNDLE MSG] - Scene is available</color>");
		}
		yield return null;
	}

	/// <summary>
	/// Resets the user interface.
	/// </summary>
	private void ResetUI() {
		if(_loadingCircle) {
			_loadingCircle.SetActive (false);
		}
		if(_locationImage) {
			_locationImage.CrossFadeAlpha (1.0f, 0.0f, true);
		}
	}

	/// <summary>
	/// Reads the config.
	/// </summary>
	/// <returns>The config.</returns>
	IEnumerator ReadConfig () {
		WWW www = new WWW ("http://games.example/Akira/config.json");
		yield return www;
		if(!string.IsNullOrEmpty (www.error) || string.IsNullOrEmpty (www.text)) {
			//Check for App update before doing anything.....You may be using OBSOLETE Config Url
			Debug.LogWarning (":: SceneDownloader.cs :: ReadConfig :: Error reading Config file or config file is empty....");
			yield break;
		}
		_parsedAssetBundlesData = JSON.Parse (www.text);
		string sceneName = GetSceneName();
		if(_parsedAssetBundlesData.Count > 0 && sceneName != null) {
			_parsedAssetBundlesData = _parsedAssetBundlesData ["android"]["assetBundles"][sceneName];
		}
		yield return null;
	}

	/// <summary>
	/// Gets the name of the scene.
	/// </summary>
	/// <returns>The scene name.</returns>
	private string GetSceneName() {
		switch(sceneID) {
			case Enums.Scenes.BoxingRing:
			return "boxingZone";
			
			case Enums.Scenes.Dockyard:
			return "dockyard";
		}
		return string.Empty;
	}

	/// <summary>
	/// Gets the download progress.
	/// </summary>
	/// <value>The get download progress.</value>
	private float GetDownloadProgress {
		get {
			// Reports 0 before any download and after an error, so the filler never shows stale
			// progress. ReadConfig uses its own local request, not this field.
			return www == null || !string.IsNullOrEmpty(www.error) ? 0.0f : www.progress;
		}
	}
}
