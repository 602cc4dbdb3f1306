/*
 * Shows its Image only while GameManager reports its power-up type as enabled, checking again
 * every frame.
 */
using UnityEngine;
using Privador;
using static Privador.GameConsts;

public class PowerUpHolder : MonoBehaviour {

    public Enums.PowerupFlags powerUpType;
    private UnityEngine.UI.Image img;
    // Use this for initialization
    void Start () {
        img = GetComponent<UnityEngine.UI.Image>();	
	}
	
	// Update is called once per frame
	public void Update ()
    {
	    // img is null until Start runs. The Image is written only when its state differs from
	    // GameManager's.
	    if(img && img.enabled != GameManager.Instance.IsPowerUpEnabled(powerUpType))
        {
            img.enabled = GameManager.Instance.IsPowerUpEnabled(powerUpType);
        }
	}
}
