/*
 * An animator state behaviour on attack states that chains light and heavy combos, snaps the
 * attacker toward its target, and reports each hit level to the AI, tutorial, HUD, quests and
 * crowd volume. OnStateEnter registers this instance as the combat component's active behaviour.
 * Input set through SetInput is consumed on the next update, and a follow-up attack is accepted
 * only between 30 and 60 percent of the clip. At the halfway point UpdateComboInfo reports the hit
 * level, and for an AI fighter RegisterAIAction sets the next input itself until the requested
 * combo length is reached. On exit without a chained attack, the fighter returns to Idle.
 */
using UnityEngine;
using Privador;
using GameConsts = Privador.GameConsts;
using GameManager = Privador.GameManager;
using QuestManager = Privador.QuestManager;


public class AttackState : StateMachineBehaviour {

	
	/// <summary>
	/// Allows only one chained attack per pass through a state.
	/// </summary>
	private bool _nextAttackCalled;
    private Player _player;
    private PlayerCombat _playerCombat;
    private PlayerAnimController _playerAnimController;
    private GameConsts.Enums.PlayerInputData _inputData;

    /// <summary>
    /// Hash of the queued next attack state. A value of 0 means nothing is queued.
    /// </summary>
    private int nextAttackHash;
    private bool _comboInfoTriggered;
    private AIController _aiController;

    public bool NextAttackCalled
    {
        get { return _nextAttackCalled; }
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _nextAttackCalled = false;
        _player = animator.GetComponentInParent<Player>();
        _playerCombat = _player.Combat;
        _playerAnimController = _player.AnimController;
        _playerCombat.ActiveStateBehaviour = this;

        // Null for fighters without an AIController on the animator's object, which turns
        // RegisterAIAction into a no-op.
        _aiController = animator.GetComponent<AIController>();

        _playerAnimController.SetAttackIndex(0);

        _comboInfoTriggered = false;
        _playerCombat.SnapToTarget(stateInfo.shortNameHash);
    }


    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs once per pass, at the halfway point of the clip.
        if(stateInfo.normalizedTime > 0.5f && !_comboInfoTriggered)
        {
            UpdateComboInfo(stateInfo);
            _comboInfoTriggered = true;
        }

        CheckInput(animator, stateInfo, layerIndex);

        // Snaps toward the target for the next attack once the 0.6 input window has closed, then
        // clears the queue.
        if (nextAttackHash != 0 && stateInfo.normalizedTime > 0.6f)
        {
            _playerCombat.SnapToTarget(nextAttackHash);
            nextAttackHash = 0;
        }
    }

    private void CheckInput(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_inputData == GameConsts.Enums.PlayerInputData.LightAttack)
        {
            if (stateInfo.normalizedTime > 0.3f && stateInfo.normalizedTime < 0.6f &&
                !animator.IsInTransition(layerIndex) && !_nextAttackCalled && _playerCombat.attackIndex != 0)
            {
                //set next Light attack
                SetNextLightAttack();
            }
            // The input is cleared even when it falls outside the window, so a late or early press
            // is dropped, not buffered.
            _inputData = GameConsts.Enums.PlayerInputData.None;
        }

        else if (_inputData == GameConsts.Enums.PlayerInputData.HeavyAttack)
        {
            if (stateInfo.normalizedTime > 0.3f && stateInfo.normalizedTime < 0.6f && 
                !animator.IsInTransition(layerIndex) && !_nextAttackCalled && _playerCombat.attackIndex != 0)
            {
                //set next Heavy attack
                SetNextHeavyAttack();
            }
            _inputData = GameConsts.Enums.PlayerInputData.None;
        }
    }

    private void SetNextHeavyAttack()
    {
        // Heavy indexes run from 4 to 6. Any index below 4 jumps to 4 without incrementing.
        // Otherwise 5 becomes 6, and 6 becomes 7, which wraps back to 4.
        _playerCombat.attackIndex = (_playerCombat.attackIndex < 4 || ++_playerCombat.attackIndex > 6) ? 4 : _playerCombat.attackIndex;
        _playerAnimController.SetAttackIndex(_playerCombat.attackIndex);
        // Subtracting 3 maps indexes 4 to 6 onto HeavyAttack1 to HeavyAttack3.
        nextAttackHash = Animator.StringToHash("HeavyAttack" + ((_playerCombat.attackIndex - 3).ToString()));
        _nextAttackCalled = true;
    }

    private void SetNextLightAttack()
    {
        // Light indexes cycle from 1 to 3: 2 becomes 3, while 3, or any heavy index of 4 to 6,
        // wraps to 1.
        _playerCombat.attackIndex = (++_playerCombat.attackIndex > 3) ? 1 : _playerCombat.attackIndex;
        _playerAnimController.SetAttackIndex(_playerCombat.attackIndex);
        nextAttackHash = Animator.StringToHash("LightAttack" + _playerCombat.attackIndex.ToString());
        _nextAttackCalled = true;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_playerCombat)
        _playerCombat.DisableAllAttackColliders();

        // A fighter that is waiting on a special move keeps its state instead of dropping to Idle.
        if (!_nextAttackCalled && _player.CurrentPlayerState != GameConsts.Enums.PlayerStates.SpecialMoveWait)
        {
            _player.ChangeState(GameConsts.Enums.PlayerStates.Idle);
            _playerCombat.RequiredDistance = 0f;
        }
    }

    public void SetInput(GameConsts.Enums.PlayerInputData data)
    {
        _inputData = data;
    }

    private void UpdateComboInfo(AnimatorStateInfo stateInfo)
    {
        if (stateInfo.shortNameHash == Animator.StringToHash("LightAttack1"))
        {
            RegisterAIAction(GameConsts.Enums.CombatActions.PerformLightAttack);
            RegisterTutorialAction(GameConsts.Enums.CombatActions.PerformLightAttack);
        }

        if (stateInfo.shortNameHash == Animator.StringToHash("LightAttack2"))
        {
            RegisterAIAction(GameConsts.Enums.CombatActions.Perform2LightHits);
            RegisterTutorialAction(GameConsts.Enums.CombatActions.Perform2LightHits);

            ShowComboText("2xCOMBO");
        }

        if (stateInfo.shortNameHash == Animator.StringToHash("LightAttack3"))
        {
            RegisterAIAction(GameConsts.Enums.CombatActions.Perform3LightHits);
            RegisterTutorialAction(GameConsts.Enums.CombatActions.Perform3LightHits);

            // Quest progress counts only for Player1.
            if (_player.playerType == GameConsts.Enums.PlayerType.Player1)
            {
                QuestManager.Instance.DoneQuestEvent(GameConsts.Enums.QuestEventType.LightAttackCombo);
            }

            ShowComboText("3xCOMBO");

            if (CrowdVolumeController.Instance != null)
                CrowdVolumeController.Instance.BoostCrowdVol(1, Random.Range(1.5f, 3f));
        }

        if (stateInfo.shortNameHash == Animator.StringToHash("HeavyAttack1"))
        {
            RegisterAIAction(GameConsts.Enums.CombatActions.PerformHeavyAttack);
            RegisterTutorialAction(GameConsts.Enums.CombatActions.PerformHeavyAttack);
        }

        if (stateInfo.shortNameHash == Animator.StringToHash("HeavyAttack2"))
        {
            RegisterAIAction(GameConsts.Enums.CombatActions.Perform2HeavyHits);
            RegisterTutorialAction(GameConsts.Enums.CombatActions.Perform2HeavyHits);

            ShowComboText("2xCOMBO");
        }

        if (stateInfo.shortNameHash == Animator.StringToHash("HeavyAttack3"))
        {
            RegisterAIAction(GameConsts.Enums.CombatActions.Perform3HeavyHits);
            RegisterTutorialAction(GameConsts.Enums.CombatActions.Perform3HeavyHits);

            ShowComboText("3xCOMBO");

            if (_player.playerType == GameConsts.Enums.PlayerType.Player1)
            {
                QuestManager.Instance.DoneQuestEvent(GameConsts.Enums.QuestEventType.HeavyAttackCombo);
            }

            if (CrowdVolumeController.Instance != null)
                CrowdVolumeController.Instance.BoostCrowdVol(1, Random.Range(1.5f, 3f));
        }
    }

    private void RegisterTutorialAction(GameConsts.Enums.CombatActions action)
    {
        if (GameManager.Instance.IsTutorialActive)
        {
            TutorialManager.Instance.DoneAction(action);
        }
    }

    private void ShowComboText(string text)
    {
        if (_player.playerType == GameConsts.Enums.PlayerType.Player1)
        {
            HUD.Instance.ShowComboText(text, 1.5f);
        }
    }

    private void RegisterAIAction(GameConsts.Enums.CombatActions action)
    {
        if (_aiController)
        {
            Player aiPlayer = _aiController.PlayerToControl;

            // During SpecialMoveWait, the hit is not recorded and the AI decision gate is
            // released, so a fresh decision can be drawn.
            if (aiPlayer && aiPlayer.CurrentPlayerState == GameConsts.Enums.PlayerStates.SpecialMoveWait)
            {
                if(_aiController.IsDecisionInProgress)
                {
                    _aiController.IsDecisionInProgress = false;
                }
                return;
            }

            // For example, an AI asking for Perform3LightHits reports PerformLightAttack at
            // LightAttack1's halfway point. That still differs, so LightAttack is set as input,
            // and CheckInput on the same update at 0.5 falls inside the window and can chain
            // LightAttack2.
            _aiController.ActionPerformed = action;

            if (_aiController.ActionToPerfom == GameConsts.Enums.CombatActions.Perform2LightHits || _aiController.ActionToPerfom == GameConsts.Enums.CombatActions.Perform3LightHits)
            {
                if (_aiController.ActionPerformed != _aiController.ActionToPerfom)
                {
                    _inputData = GameConsts.Enums.PlayerInputData.LightAttack;
                }
            }

            else if ((_aiController.ActionToPerfom == GameConsts.Enums.CombatActions.Perform2HeavyHits || _aiController.ActionToPerfom == GameConsts.Enums.CombatActions.Perform3HeavyHits))
            {
                if (_aiController.ActionPerformed != _aiController.ActionToPerfom)
                {
                    _inputData = GameConsts.Enums.PlayerInputData.HeavyAttack;
                }
            }
        }
    }
}
