/*
 * Drives the finisher animation state. On entry it clears two once-per-entry flags and raises
 * StartWinMsgDelay with the clip length. While the state plays, it spawns a ground-hit particle
 * effect, a kick sound and a crowd boost once _finisherPFXTime is reached. Past the halfway point
 * it sends a PerformFinisherMove quest event.
 */
using UnityEngine;
using Privador;
using static Privador.GameConsts;
public class FinisherReaction : StateMachineBehaviour
{   
   
    
    private bool _finisherPFXSpawned;
    private bool _questEventSent;
    public float _finisherPFXTime = 1.0f;

    public delegate void FinisherTimeEvent(float animTime);
    public static event FinisherTimeEvent StartWinMsgDelay;
    
	
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        // Both flags reset on every entry, so the effect and the quest event can fire once per
        // visit.
        _finisherPFXSpawned = false;
        _questEventSent = false;
        // Raised without a null check, so a subscriber must be registered before this state is
        // entered.
        StartWinMsgDelay(stateInfo.length);
    }
	
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // normalizedTime runs from 0 to 1 over one loop, so the default of 1.0 fires as the first
        // loop ends.
        if (stateInfo.normalizedTime >= _finisherPFXTime && !_finisherPFXSpawned)
        {            
            GameObject spawnPoint = GlobalHelper.FindChildGameObject(animator.transform, "Spine", true);            
            if(spawnPoint == null)
            {
                  Debug.Log("PFX spawn point is null");
            }
            // Without a Spine the effect spawns at the fighter itself.
            GameObject finisherHit_PFX = Instantiate(Resources.Load("Particles/GroundAttack_02") as GameObject, (spawnPoint ? spawnPoint.transform : animator.transform).position, Quaternion.Euler(-90,0,0)) as GameObject;
            _finisherPFXSpawned = true;
            						SingleTon<AudioManager>.Instance.Play(SingleTon<LevelAudioHolder>.Instance.GetKickSFX (), Camera.main.transform);

            // The crowd boost applies only when a CrowdVolumeController exists.
            if(CrowdVolumeController.Instance != null)
                CrowdVolumeController.Instance.BoostCrowdVol(0.8f, UnityEngine.Random.Range(8.0f,12.0f)); 

           }
        
        Player p = animator.GetComponent<Player>();
        // Once per entry, past the halfway point, when Player2 takes the finisher.
        if(!_questEventSent && stateInfo.normalizedTime > 0.5f && p && p.playerType == Privador.GameConsts.Enums.PlayerType.Player2)
        {
            _questEventSent = true;
            SingleTon<QuestManager>.Instance.DoneQuestEvent(Privador.GameConsts.Enums.QuestEventType.PerformFinisherMove);
        }
        
    }

   
}
