/*
 * Keeps the crowd loop playing while sound effects are unmuted, and can briefly boost its volume.
 * BoostCrowdVol fades to a target over half a second, holds for waitTime, then fades back to the
 * earlier volume. The _isVolumeChanging flag makes a boost requested mid-boost be ignored.
 */
using UnityEngine;
using System.Collections;

public class CrowdVolumeController : MonoBehaviour {

	private static CrowdVolumeController _instance = null;
	public static CrowdVolumeController Instance{
		get{
			return _instance;
		}
	}

	private AudioSource _audioSource;
	private bool _isVolumeChanging;

	void Awake(){
		_instance = this;
	}

	// Use this for initialization
	void Start () {
		_audioSource = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Handle the Crowd Audio based on Sound Level

		if(_audioSource){
			_audioSource.enabled = !SingleTon<AudioManager>.Instance.MuteSFX;
			if(_audioSource.enabled){
				if(!_audioSource.isPlaying){
					_audioSource.Play();
				}
			}
		}

		// For Testing
		if (Input.GetKeyDown (KeyCode.B)) {
			BoostCrowdVol(0.8f,2f);
		}
	}

	/// <summary>
	/// The flag is cleared only at the end of BoostCrowdVolume, so overlapping calls are dropped
	/// rather than queued.
	/// </summary>
	public void BoostCrowdVol(float to,float waitTime){
		if (!_isVolumeChanging) {
			_isVolumeChanging = true;
			StartCoroutine(BoostCrowdVolume(to,waitTime));
		}
	}

	IEnumerator BoostCrowdVolume(float to,float waitTime){
		if (_audioSource && _audioSource.enabled) {
			yield return null;
			
		}

		// The volume is captured before fading so the boost can return to it afterwards.
		float baseVolume = _audioSource.volume;

		yield return StartCoroutine (ChangeVolume (to,0.5f));
		
		yield return new WaitForSeconds (waitTime);
		
		yield return StartCoroutine (ChangeVolume (baseVolume,0.5f));
		

		_isVolumeChanging = false;
		
	}

	/// <summary>
	/// Lerping from the current volume eases the fade. With time 0.5 at 60 fps, t grows by about
	/// 0.033 per frame and reaches 1 after about 30 frames. The final assignment snaps to the exact
	/// target.
	/// </summary>
	IEnumerator ChangeVolume(float to, float time){
		
		float t = 0.0f;
		
		while(t < 1.0f){
			
			t += Time.deltaTime/time;
			
			_audioSource.volume = Mathf.Lerp(_audioSource.volume, to, t);
			
			yield return null;
			
		}

		_audioSource.volume = to;		
		
	}

}
