using Privador;
using static Privador.GameConsts;

using UnityEngine;
using UnityEngine.UI;


public class SplashBehaviour : StateMachineBehaviour {
    private Image _titleTxt;
    private int _titleDoneCnt;


    // Called on the first update frame after the transition to the state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs once per entry; the Image is looked up by child name, so renaming "BrothersTitle"
        // breaks the splash.
        _titleTxt = GlobalHelper.FindChildGameObject(animator.transform, "BrothersTitle", true).GetComponent< Image>();
    }

    //OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
        if (_titleTxt != null){
            Debug.Log("titletxt alpha val " + _titleTxt.color.a); 
            if (_titleTxt.color.a == 0)
                _titleDoneCnt++;
            else
                _titleDoneCnt = 0;
        }
        else{
            Debug.Log("titleTxt member is null");
        }
        
        // The count resets whenever alpha is non-zero, so the menu loads only after 10 consecutive
        // fully transparent frames (about 0.17 s at 60 fps).
        if (_titleDoneCnt >= 10){//little hack to wait 10 frames of the title being fully transparent
            GameManager.Instance.LoadLevel(Enums.Scenes.MainMenu);
        }
    }
}
