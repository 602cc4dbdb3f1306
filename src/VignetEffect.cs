using UnityEngine;

public class VignetEffect : MonoBehaviour {
    //getter and setter for important members
    public bool FadeInOver { get; set; }
    public bool CanStartFadeOut { get; set; }
    public bool FadeOutOver { get; set; }
    // Use this for initialization
    void Start () {
        FadeInOver = false;
        CanStartFadeOut = false;
    }
	
	// Update is called once per frame
	void Update () {
        // The Animator bool is set every frame while this holds; Start clears both flags but never
        // FadeOutOver.
        if(CanStartFadeOut)
            GetComponent<Animator>().SetBool("FadeOut",true);
    }
}
