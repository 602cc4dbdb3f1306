/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using GameConsts = Privador.GameConsts;

public class TutorialAI : MonoBehaviour {

	
}
