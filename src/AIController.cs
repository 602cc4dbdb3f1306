/*
 * Drives a computer-controlled Player by choosing weighted combat decisions and running each one
 * as a coroutine. On Start, weights for the character in GameManager.player2 are read from a JSON
 * resource, skewed 15 percent toward or away from attacks by a random behaviour type, and cached
 * in _probabilities in the same order as decisionProbabilities. Each Update, after the pause,
 * tutorial and 1.5 second warm-up checks, a new decision is drawn only while _isDecisionInProgress
 * is false, and the running coroutine clears that flag when it ends. Attack coroutines wait until
 * AttackState reports the requested action through ActionPerformed. SetSpecialMove opens a timed
 * window in which the special move takes priority over the weighted picks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Privador;
using SimpleJSON;
using GameConsts = Privador.GameConsts;
using Enums = Privador.GameConsts.Enums;

[RequireComponent(typeof(Player))]
public class AIController : MonoBehaviour
{
    /// <summary>
    /// Resources path without an extension, loaded as a TextAsset in IsDataAvailable.
    /// </summary>
    public const string jsonFilePath = "JSONData/AIDecisions";

    /// <summary>
    /// Replaced wholesale when JSON data loads. GetDecision takes an index drawn from
    /// _probabilities and uses it here, so both lists must keep the same length and order.
    /// </summary>
    public List<AIDecisionGroup> decisionProbabilities = new List<AIDecisionGroup>();
    public float specialOrFinisherProb;
    /// <summary>
    /// Compared against an integer roll from 1 to 100 with a strict less-than, so a value of 30
    /// blocks on rolls 1 to 29, which is 29 percent of the time.
    /// </summary>
    public float blockProb;
    /// <summary>
    /// Bounds for the cool-down after an attack and for the tutorial interval between attacks.
    /// </summary>
    public float minAttackWaitTime = 0.3f, maxAttackwaitTime = 3f;
    public float minBlockTime = 1f, maxBlockTime = 3f;
    public float minWaitTime = 0.3f, maxWaitTime = 2.5f;


    private const float INPUT_INTERVAL = 0.3f;

    /// <summary>
    /// Weights after the behaviour-type adjustment, one per decisionProbabilities entry. This list
    /// stays empty when no JSON record loads, and GetDecision then never returns a weighted pick.
    /// </summary>
    private List<float> _probabilities = new List<float>(); 


    private Player _playerToControl;
    private float _timer;
    private float _attackWaitTime;
    private JSONNode _parsedData;
    [SerializeField]
    private AIDecisionGroup.Decisions _currentDecision;
    [SerializeField]
    private bool _isDecisionInProgress;

    [SerializeField]
    private GameConsts.Enums.AIBehaviourType _aiBehaviourType;


    private float _startBehaviourTimer;

    [SerializeField]
    private bool _isSpecialMoveReady;
    /// <summary>
    /// Set by DoAttack to the combo that was asked for. AttackState writes _actionPerformed at each
    /// hit level, and DoAttack waits until the two match.
    /// </summary>
    private Enums.CombatActions _actionToPerfom;
    private Enums.CombatActions _actionPerformed;

    public bool IsDecisionInProgress
    {
        set { _isDecisionInProgress = value; }
        get { return _isDecisionInProgress; }
    }

    public Enums.CombatActions ActionToPerfom
    {
        set { _actionToPerfom = value; }
        get { return _actionToPerfom; }
    }

    public Enums.CombatActions ActionPerformed
    {
        set { _actionPerformed = value; }
        get { return _actionPerformed; }
    }

    public bool IsSpecialMoveReady
    {
        get { return _isSpecialMoveReady; }
    }

    public Player PlayerToControl
    {
        get { return _playerToControl; }
    }

    private void Awake()
    {
        _playerToControl = GetComponent<Player>();
        // Picks the first tutorial attack interval before any Update runs.
        _attackWaitTime = GetAttackWaitTime();
    }

	private void Start ()
    {
        InitializeDecisions();
        _startBehaviourTimer = 0f;
    }

	private void Update ()
    {
        if (SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused || !SingleTon<LevelManager>.Instance.CanContinuePlay)
            return;

        if (SingleTon<GameManager>.Instance.IsTutorialActive)//only attack or block will be performed in this case
        {
            TutorialAIUpdate();
            return;
        }

        if (_startBehaviourTimer < 1.5f)//Warming up time
        {
            _startBehaviourTimer += Time.deltaTime;
            return;
        }

        // A dead fighter draws no new decisions, but a coroutine that is already running still
        // finishes.
        if (_playerToControl.Health.IsDead())
            return;

        AIBehaviourUpdate();
    }

    private void AIBehaviourUpdate()
    {
        if (!_isDecisionInProgress)
        {
            _currentDecision = GetDecision();
            // A None result leaves the flag false, so another draw happens on the next frame.
            if (_currentDecision == AIDecisionGroup.Decisions.None)
                return;

            switch (_currentDecision)
            {
                case AIDecisionGroup.Decisions.DoLightAttack:
                    // The string overload of StartCoroutine takes a single argument, so the combat
                    // action travels as that parameter.
                    StartCoroutine("DoAttack", Enums.CombatActions.PerformLightAttack);
                    break;

                case AIDecisionGroup.Decisions.DoHeavyAttack:
                    StartCoroutine("DoAttack", Enums.CombatActions.PerformHeavyAttack);
                    break;

                case AIDecisionGroup.Decisions.Do2LightAttakCombo:
                    StartCoroutine("DoAttack", Enums.CombatActions.Perform2LightHits);
                    break;

                case AIDecisionGroup.Decisions.Do2HeavyAttackCombo:
                    StartCoroutine("DoAttack", Enums.CombatActions.Perform2HeavyHits);
                    break;

                case AIDecisionGroup.Decisions.Do3LightAttackCombo:
                    StartCoroutine("DoAttack", Enums.CombatActions.Perform3LightHits);
                    break;

                case AIDecisionGroup.Decisions.Do3HeavyAttackCombo:
                    StartCoroutine("DoAttack", Enums.CombatActions.Perform3HeavyHits);
                    break;

                case AIDecisionGroup.Decisions.DoBlock:
                    StartCoroutine("DoBlock");
                    break;

                case AIDecisionGroup.Decisions.DoWait:
                    StartCoroutine("DoWait");
                    break;

                case AIDecisionGroup.Decisions.DoSpecialMove:
                    StartCoroutine("DoSpecialMove");
                    break;

            }
            // Reached for every decision except None. The flag then stays set until the started
            // coroutine, or AttackState, clears it.
            _isDecisionInProgress = true;
        }
    }

    private void TutorialAIUpdate()
    {
        // In the tutorial the AI only attacks, and only while the block lesson is active. For
        // example, with an interval of 1.2 s, a light attack starts once 1.2 s of frame time has
        // built up, then a new interval is drawn and the timer restarts.
        if (SingleTon<TutorialManager>.Instance.activeTutorial == Enums.CombatActions.PerformBlock)
        {
            _timer += Time.deltaTime;
            if (_timer > _attackWaitTime)
            {
                // Started without setting _isDecisionInProgress, yet DoAttack still clears that
                // flag when it ends.
                StartCoroutine(DoAttack(Enums.CombatActions.PerformLightAttack));
                _attackWaitTime = GetAttackWaitTime();
                _timer = 0f;
            }
        }
    }

    private float GetAttackWaitTime()
    {
        return Random.Range(minAttackWaitTime, maxAttackwaitTime);
    }

    private float GetBlockTime()
    {
        return Random.Range(minBlockTime, maxBlockTime);
    }

    private IEnumerator DoBlock()
    {
        // Holds the block for a random 1 to 3 s, then returns the fighter to Idle.
        _playerToControl.ChangeState(Enums.PlayerStates.Block);
        yield return new WaitForSeconds(GetBlockTime());
        _playerToControl.ChangeState(Enums.PlayerStates.Idle);
        _isDecisionInProgress = false;
    }

    private IEnumerator DoWait()
    {
        _playerToControl.ChangeState(Enums.PlayerStates.Idle);
        yield return new WaitForSeconds(Random.Range(minWaitTime, maxWaitTime));
        _isDecisionInProgress = false;
    }

    private IEnumerator DoAttack(Enums.CombatActions action)
    {
        // Recording the target lets AttackState.RegisterAIAction keep feeding inputs until this
        // combo length is reached.
        _actionToPerfom = action;

        switch (action)
        {
            case Enums.CombatActions.PerformLightAttack:
            case Enums.CombatActions.Perform2LightHits:
            case Enums.CombatActions.Perform3LightHits:
                // Only the first hit is input here. AttackState sets the follow-up inputs itself
                // while ActionPerformed still differs from the target.
                _playerToControl.HandleInput(Enums.PlayerInputData.LightAttack);
                break;

            case Enums.CombatActions.PerformHeavyAttack:
            case Enums.CombatActions.Perform2HeavyHits:
            case Enums.CombatActions.Perform3HeavyHits:
                _playerToControl.HandleInput(Enums.PlayerInputData.HeavyAttack);
                break;
        }

        // Polls once per frame until AttackState reports the matching hit level.
        while (_actionPerformed != _actionToPerfom)
            yield return null;

        yield return new WaitForSeconds(Random.Range(minAttackWaitTime, maxAttackwaitTime));

        _isDecisionInProgress = false;

    }

    private IEnumerator DoSpecialMove()
    {
        // Both fighters enter paired states and get the same special move ID, so their animations
        // line up. The target is then snapped to the offset for that move.
        Player target = _playerToControl.Combat.target.GetComponent<Player>();
        _playerToControl.ChangeState(Enums.PlayerStates.SpecialMove);
        target.ChangeState(Enums.PlayerStates.SpecialMoveReceive);

        _playerToControl.AnimController.SetSpecialMoveID(_playerToControl.m_SpecialMoveId);
        target.AnimController.SetSpecialMoveID(_playerToControl.m_SpecialMoveId);

        target.Combat.HardSnapToTarget(SingleTon<SpecialMoveManager>.Instance.GetOffsetValue(_playerToControl.m_SpecialMoveId));

        // A fixed 2 s lock, after which the ready flag is also cleared so the move is not picked
        // again right away.
        yield return new WaitForSeconds(2f);
        _isDecisionInProgress = false;
        _isSpecialMoveReady = false;
    }


    private void InitializeDecisions()
    {
        // Besides checking, this call fills _parsedData, which GetCurrentPlayersRec reads next.
        if (IsDataAvailable())
        {
            JSONNode decisionData = GetCurrentPlayersRec();
            if (decisionData != null)
            {
                // Block and special move get no weighted entries; GetDecision picks them through
                // separate rules.
                decisionProbabilities = new List<AIDecisionGroup>()
                {
                    new AIDecisionGroup(AIDecisionGroup.Decisions.DoLightAttack, decisionData["LightAttack"].AsFloat),
                    new AIDecisionGroup(AIDecisionGroup.Decisions.DoHeavyAttack, decisionData["HeavyAttack"].AsFloat),
                    new AIDecisionGroup(AIDecisionGroup.Decisions.Do2LightAttakCombo, decisionData["2LightCombo"].AsFloat),
                    new AIDecisionGroup(AIDecisionGroup.Decisions.Do2HeavyAttackCombo, decisionData["2HeavyCombo"].AsFloat),
                    new AIDecisionGroup(AIDecisionGroup.Decisions.Do3LightAttackCombo, decisionData["3LightCombo"].AsFloat),
                    new AIDecisionGroup(AIDecisionGroup.Decisions.Do3HeavyAttackCombo, decisionData["3HeavyCombo"].AsFloat),
                    new AIDecisionGroup(AIDecisionGroup.Decisions.DoWait, decisionData["Waiting"].AsFloat)
                };

                specialOrFinisherProb = decisionData["SPorFinisher"].AsFloat;
                blockProb = decisionData["Defence"].AsFloat;

                // With int bounds Random.Range returns 0, 1 or 2. A value that is neither
                // Defensive nor Aggresive leaves every weight unchanged.
                _aiBehaviourType = (GameConsts.Enums.AIBehaviourType)Random.Range(0, 3);

                foreach (AIDecisionGroup group in decisionProbabilities)
                {
                    // For example, a Defensive AI turns an attack weight of 20 into 17 and a
                    // Waiting weight of 10 into 11.5.
                    if (_aiBehaviourType == Enums.AIBehaviourType.Defensive)
                    {
                        if (group.IsAttackDecision())
                            group.ModifyProbability(15f, false);
                        else
                            group.ModifyProbability(15f, true);
                    }
                    else if (_aiBehaviourType == Enums.AIBehaviourType.Aggresive)
                    {
                        if (group.IsAttackDecision())
                            group.ModifyProbability(15f, true);
                        else
                            group.ModifyProbability(15f, false);
                    }
                    // Appended in list order, which keeps the index shared with
                    // decisionProbabilities.
                    _probabilities.Add(group.GetProbability());
                }
            }
        }
    }

    private bool IsDataAvailable()
    {
        TextAsset textAsset = Resources.Load(jsonFilePath) as TextAsset;
        if (string.IsNullOrEmpty(textAsset.text))
        {
            Debug.Log("PlayerProperties file is empty.....");
        }
        else
        {
            _parsedData = JSONNode.Parse(textAsset.text);
        }
        // True only when parsing produced a node with at least one child.
        return (_parsedData == null || _parsedData.Count == 0) ? false : true;
    }

    private JSONNode GetCurrentPlayersRec()
    {
        // Records are chosen by position, so the JSON array must list Akira, Johny, Ismail, Ganpat
        // and Ghodpade in that order. Any other character returns null, and the weights are not
        // loaded.
        GameConsts.Enums.Players player = SingleTon<GameManager>.Instance.player2;
        switch (player)
        {
            case GameConsts.Enums.Players.Akira:
                return _parsedData[0];

            case GameConsts.Enums.Players.Johny:
                return _parsedData[1];

            case GameConsts.Enums.Players.Ismail:
                return _parsedData[2];

            case GameConsts.Enums.Players.Ganpat:
                return _parsedData[3];

            case GameConsts.Enums.Players.Ghodpade:
                return _parsedData[4];
        }
        return null;
    }


    private AIDecisionGroup.Decisions GetDecision()
    {
        AIDecisionGroup.Decisions decsion = AIDecisionGroup.Decisions.None;
        Player target = _playerToControl.Combat.target.GetComponent<Player>();
        // The block roll is made only while the opponent is in the attack state, and it is checked
        // before anything else.
        if (target.CurrentPlayerState == Enums.PlayerStates.Atatck && Random.Range(1, 101) < blockProb)
        {
            decsion = AIDecisionGroup.Decisions.DoBlock;
            return decsion;
        }

        // While the SetSpecialMove window is open, this wins over every weighted pick.
        if (IsSpecialMoveReady)
        {
            decsion = AIDecisionGroup.Decisions.DoSpecialMove;
            return decsion;
        }

        // Without loaded weights there is nothing to pick from, and the decision stays None.
        if (_probabilities.Count > 0)
        {
            // Relies on both lists having the same order and length.
            decsion = decisionProbabilities[GetDecisionIndex(_probabilities)].GetDecision();
        }
        return decsion;
    }

    /// <summary>
    /// Roulette-wheel pick. For example, with weights [20, 10, 70] and Random.value 0.25, the point
    /// is 25; it is not below 20, so it drops to 5, which is below 10, and index 1 is returned.
    /// </summary>
    private int GetDecisionIndex(List<float> probs)
    {
        float total = 0;
        foreach (float elem in probs)
        {
            total += elem;
        }
        // Random.value can be exactly 1, which places the point at the total. If the total is 0,
        // no index matches, and the method returns the last index.
        float randomPoint = Random.value * total;

        for (int i = 0; i < probs.Count; ++i)
        {
            if (randomPoint < probs[i])
                return i;
            else
                randomPoint -= probs[i];
        }
        // Reached only when rounding puts the point at or past the total.
        return probs.Count - 1;
    }

    public void SetSpecialMove(float duration)
    {
        StartCoroutine("SetSpecialMoveState", duration);
    }

    /// <summary>
    /// Keeps the ready flag set for duration seconds; DoSpecialMove can also clear it earlier.
    /// </summary>
    private IEnumerator SetSpecialMoveState(float duration)
    {
        _isSpecialMoveReady = true;
        yield return new WaitForSeconds(duration);
        _isSpecialMoveReady = false;

    }

    public void ResetCombatActions()
    {
        // Without this reset, repeating the same attack would find ActionPerformed already equal
        // to the target, and DoAttack would skip its wait.
        _actionPerformed = _actionToPerfom = Enums.CombatActions.Nothing;
    }
}

/// <summary>
/// Pairs one decision with its weight and is serialized so the list shows in the inspector.
/// </summary>
[System.Serializable]
public class AIDecisionGroup
{
    public enum Decisions
    {
        None,
        DoLightAttack,
        DoHeavyAttack,
        Do2LightAttakCombo,
        Do2HeavyAttackCombo,
        Do3LightAttackCombo,
        Do3HeavyAttackCombo,
        DoBlock,
        DoWait,
        DoSpecialMove
    }

    [SerializeField]
    private Decisions _decision;
    [SerializeField]
    private float _probability;

    public AIDecisionGroup(Decisions decision, float prob)
    {
        _decision = decision;
        _probability = prob;
    }

    public float GetProbability()
    {
        return _probability;
    }

    public Decisions GetDecision()
    {
        return _decision;
    }

    public bool IsAttackDecision()
    {
        // Everything except DoWait, None and DoBlock counts as an attack, DoSpecialMove included.
        return (_decision == Decisions.DoWait || _decision == Decisions.None || _decision == Decisions.DoBlock) ? false : true;
    }

    /// <summary>
    /// Scales the weight by a percentage of its current value. For example, 40 with 15 becomes 46
    /// when incrementing and 34 when decrementing, while a weight of 0 stays 0.
    /// </summary>
    public void ModifyProbability(float percentage, bool increment)
    {
        int val = (increment) ? 1 : -1;

        _probability += (val * ((_probability * percentage) / 100));
    }

}
