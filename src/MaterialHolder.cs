/*
 * Swaps renderers between a normal and a transparent material, and collects the renderers of other
 * MaterialHolder objects it touches so they switch together. Start needs a BoxCollider and a
 * Renderer; it turns the collider into a trigger and adds a Rigidbody so trigger contacts are
 * reported.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialHolder : MonoBehaviour {
	public Material normal;
	public Material transparent;

	Renderer _renderer;
	public List< Renderer > assosiatedRenderers = new List<Renderer>();
	// Use this for initialization
	void Start () {
		_renderer = GetComponent< Renderer >();
		GetComponent< BoxCollider >().isTrigger = true ;
		if ( GetComponent< Rigidbody >() == null ) {
			gameObject.AddComponent< Rigidbody >().isKinematic = false;
		}
	}
	

	public void SetTransparent( bool val )
	{
		_renderer.material = val ? transparent : normal ;
		foreach( Renderer it in assosiatedRenderers )
		{
			it.material = val ? transparent : normal ;		
		}
	}

	void OnTriggerEnter( Collider other )
	{
		if ( other.GetComponent< MaterialHolder > () != null ) {
			assosiatedRenderers.Add( other.GetComponent< Renderer >() );
			// Once linked, the collider turns solid and the Rigidbody is removed.
			GetComponent< BoxCollider >().isTrigger = false ;
			Destroy( this.GetComponent< Rigidbody >() );
		}
	}
}
