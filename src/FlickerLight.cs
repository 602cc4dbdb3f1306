using UnityEngine;

public class FlickerLight : MonoBehaviour {

	public float flickerTime = 1.0f;
	public int rotateDirection = 1;

	// Use this for initialization
	void Start () {
		// A random start delay between 0 and 1 second keeps the lights from blinking in step. Each
		// call toggles visibility.
		InvokeRepeating ("Flicker", Random.value, flickerTime);
	}
	
	// Update is called once per frame
	void Update () {
		if(Camera.main){
			// Keeps the light facing the camera.
			transform.LookAt(Camera.main.transform);
		}
	}

	void Flicker () {
			gameObject.SetActive (!gameObject.activeSelf);
	}
}
