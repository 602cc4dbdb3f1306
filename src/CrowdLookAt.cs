using UnityEngine;
using Privador;

public class CrowdLookAt : MonoBehaviour {

	private Animator _animator;

	// Use this for initialization
	void Start () {
		_animator = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {

		// Pause/Resume Crowd Animation
		if (_animator) {
			// Speed 0 freezes the crowd animation while paused. Any other state restores normal
			// speed.
			_animator.speed =  (SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused ? 0 : 1);
		}

		if(Camera.main){		
			Vector3 direction = Camera.main.transform.position - transform.position;
			// Flattening the direction keeps the crowd upright and turning only around the
			// vertical axis.
			direction.y = 0;
			Quaternion rotation = Quaternion.LookRotation(direction);			
			// Eases toward the camera each frame instead of snapping.
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 5f);
		}
	}
}
