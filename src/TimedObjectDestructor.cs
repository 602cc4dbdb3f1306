using UnityEngine;

public class TimedObjectDestructor : MonoBehaviour 
{
	public float delay;

    // Use this for initialization
    void Start () 
	{
		// The delay is in seconds and is read only here, so changing it later has no effect.
		Destroy(this.gameObject, delay);
	}
	

}
