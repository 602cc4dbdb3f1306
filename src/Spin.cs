using UnityEngine;

public class Spin : MonoBehaviour
{
	public float speed;
	public Vector3 direction;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The turn is applied every frame in degrees, so speed 2 turns 120 degrees a second at 60
		// fps.
		this.transform.Rotate(direction*speed);
	}
}
