/*
 * Counts frame time until three seconds pass, then starts one asynchronous load of the MainMenu
 * level through a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Privador
{
    public class SplashScreen : MonoBehaviour
    {
        float _tsSplashStarted;
        AsyncOperation async = null; // When assigned, load is in progress.
        bool _hasLoadingStarted;
        
        void Start(){
            _hasLoadingStarted = false;
        }
          
        void Update(){
            if(_hasLoadingStarted == false ){
                _tsSplashStarted += Time.deltaTime;
                // At 60 fps this is reached after roughly 180 frames.
                if (_tsSplashStarted > 3){
                    StartCoroutine (LoadLevel ("MainMenu"));
                    // Setting the flag stops the timer and keeps a second load from starting.
                    _hasLoadingStarted = true;
                }
            }  
        }

        IEnumerator LoadLevel(string name){
            if (!string.IsNullOrEmpty(name))
            {
                async = Application.LoadLevelAsync (name);
            }
            else {
                Debug.Log("No Level name provided to load");
            }
            
            // With an empty name async stays null, so this just waits one frame.
            yield return async;
        }
    }
}
