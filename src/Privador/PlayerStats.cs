using UnityEngine;
using UnityEngine.UI;
using static Privador.GameConsts;

namespace Privador
{
    /// <summary>
    /// No behaviour yet.
    /// </summary>
    public class PlayerStats : MonoBehaviour
    {
        void Start () {
	
        }

        // Update is called once per frame
        void Update () {
	
        }
    }
}
