/*
 * Keeps the GameObject this is attached to alive across scene loads, from Start on.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad( gameObject );
    }
}
