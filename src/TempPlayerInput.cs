/*
 * A keyboard test driver for the PlayerController on the parent object. A and D walk left or right
 * at speed 5, and Z, X and C fire the Attack trigger with AttackID 0, 1 or 2. P logs the player
 * and right-leg bone positions.
 */
using UnityEngine;
using Privador;

public class TempPlayerInput : MonoBehaviour 
{
	private PlayerController Player;
	public Transform R_Leg_Bone;
	
	void Start () 
	{
		Player = transform.parent.gameObject.GetComponent<PlayerController>();
	}	

	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.P))
		{
			Debug.Log("---------------------------------------------------");
			Debug.Log("Position of Player " + transform.position);
			Debug.Log("Position of R_Leg_Joint " + R_Leg_Bone.position);
			Debug.Log("Local Position of R_Leg_Joint " + R_Leg_Bone.localPosition);
			Debug.Log("---------------------------------------------------");
		}

		bool MoveIP = false;

		// The Animator is looked up on this object or its children every frame.
		Animator playerAnimator = GetComponentInChildren<Animator>();
		if (Input.GetKey(KeyCode.A))
		{
			playerAnimator.SetBool("Walking",true);
			Player.m_MoveSpeed = -5.0f;
			MoveIP = true;

		}
		// D is checked after A, so holding both keys moves right.
		if (Input.GetKey(KeyCode.D))
		{
			playerAnimator.SetBool("Walking",true);
			Player.m_MoveSpeed = 5.0f;
			MoveIP = true;
		}
		
		if (Input.GetKeyDown(KeyCode.Z))
		{
			Debug.Log ("Triggering Attack state");
			playerAnimator.SetTrigger("Attack");
			playerAnimator.SetInteger("AttackID", 0);
			// An attack key clears MoveIP, so in the frame it is pressed walking stops and speed
			// drops to zero even if A or D is held.
			MoveIP = false;
		}

		if (Input.GetKeyDown(KeyCode.X))
		{
			Debug.Log ("Triggering Attack state");
			playerAnimator.SetTrigger("Attack");
			playerAnimator.SetInteger("AttackID", 1);
			MoveIP = false;
		}

		if (Input.GetKeyDown(KeyCode.C))
		{
			Debug.Log ("Triggering Attack state");
			playerAnimator.SetTrigger("Attack");
			playerAnimator.SetInteger("AttackID", 2);
			MoveIP = false;
		}

		Debug.Log ("MoveIP " + MoveIP);

		// With no movement key held, walking stops and speed returns to 0 on every frame.
		if (!MoveIP)
		{
			playerAnimator.SetBool("Walking",false);
			Player.m_MoveSpeed = 0;		
		}
	}//Update

	public void DebugValues()
	{
			Debug.Log("---------------------------------------------------");
			Debug.Log("Position of Player " + transform.position);
			Debug.Log("Position of R_Leg_Joint " + R_Leg_Bone.position);
			Debug.Log("Local Position of R_Leg_Joint " + R_Leg_Bone.localPosition);
			Debug.Log("---------------------------------------------------");
	}
}
