/*
 * Runs a fight as a chain of Round objects. Update waits for the level intro, starts a round
 * whenever none exists or the last one finished, and ticks every stored round each frame. A round
 * ends directly on a double knockout or time-up. On a single knockout it plays a vignette fade. It
 * then either spawns a swipe prompt, whose result OnSwiped turns into player1's finisher, or
 * raises the static OnRoundOver, which makes player2 perform one. ShowRoundWinner marks such a
 * round finished, and GetFightWinner tallies the winIDs of all rounds.
 */
using UnityEngine;
using System.Collections;
using System;
using static Privador.GameConsts;
using static Privador.GameConsts.Enums;
using System.Collections.Generic;

public class FightManager : SingleTon<FightManager>
{
    /// <summary>
    /// Each new Round takes these references when it is created, so they must be set before the
    /// first round; Update does nothing while either is null.
    /// </summary>
    public Privador.Player player1;
    public Privador.Player player2;

    public float timeOfEachRound = 30f;

    public int totalNoOfRounds = 3;
    /// <summary>
    /// Derived from totalNoOfRounds in Start.
    /// </summary>
    private int _noOfRoundsToWin;

    private int _currentRoundIndex;

    private Round _currentRound;

    /// <summary>
    /// One round's timer, knockout detection and finisher sequence; it acts only while its status
    /// is InProgress.
    /// </summary>
    [Serializable]
    public class Round
    {
        public delegate void RoundOverEvent();
        /// <summary>
        /// Static, so every round raises the same event and FightManager subscribes once for all of
        /// them.
        /// </summary>
        public static event RoundOverEvent OnRoundOver;
        public int id;
        /// <summary>
        /// 1 or 2 names the winning player, 3 a draw, and 0 means no result yet.
        /// </summary>
        public int winID;
        public Privador.Player player1;
        public Privador.Player player2;
        public Privador.GameConsts.Enums.RoundStatus roundStatus;
        public float _time;
        /// <summary>
        /// Set once a result is being handled. After that, Update skips the knockout checks and the
        /// countdown, leaving only the fade handling.
        /// </summary>
        private bool _executeOnce = false;
        private GameObject _screenFade;
        private int _specialMoveCounter;
        private float _prevAlphaVal;
        /// <summary>
        /// Starts at 1 so the warning sound plays on the first frame under ten seconds, then once a
        /// second.
        /// </summary>
        private float _secTimer = 1.0f;
        public Round(int id, float time)
        {
            this.id = id;
            _time = time;

            HUD.Instance.UpateFightTimer(_time.ToString("00"));
        }

        public void StartRound()
        {
            roundStatus = Privador.GameConsts.Enums.RoundStatus.InProgress;
            SingleTon<Privador.GameManager>.Instance.HUD.GetComponent<HUD>().EnableHUDElements(true);
        }

        public void Update()
        {

            // This also covers rounds that are finished, so ticking the whole list in UpdateRounds
            // leaves old rounds untouched.
            if (roundStatus != Privador.GameConsts.Enums.RoundStatus.InProgress || SingleTon<Privador.GameManager>.Instance.gameState == Privador.GameManager.GameState.Paused)
                return;

            if (SingleTon<Privador.GameManager>.Instance.IsTutorialActive)
            {
                return;
            }
            if (!_executeOnce)
            {

                // A double knockout is a draw and ends the round at once, with no finisher.
                if (player1.Health.IsDead() && player2.Health.IsDead())
                {
                    winID = 3;
                    SingleTon<LevelManager>.Instance.ShowRoundWinner(winID, false);
                    UnlockRageMoveAchievements();
                    roundStatus = Privador.GameConsts.Enums.RoundStatus.Finished;
                    _executeOnce = true;
                }
                else if (player1.Health.IsDead() && !player2.Health.IsDead())
                {
                    // While a special move is running the knockout is not acted on yet, so the
                    // finisher waits until it ends.
                    if (!IsPlayerInSplMove())
                    {
                        UnlockRageMoveAchievements();
                        winID = 2;
                        StartFinisherMove(winID);
                    }
                }
                else if (!player1.Health.IsDead() && player2.Health.IsDead() && !IsPlayerInSplMove())
                {
                    UnlockRageMoveAchievements();
                    winID = 1;
                    StartFinisherMove(winID);
                }
                _time -= Time.deltaTime;

                HUD.Instance.UpateFightTimer(_time.ToString("00"));


                // Example: with 30 s per round the timer drops below 10 after about 20 s and the
                // warning tick starts; at 0 TimeUp decides by health.
                if (_time <= 0)
                {
                    TimeUp();
                    return;
                }
                else if (_time <= 10.0f)
                {
                    _secTimer += Time.deltaTime;
                    if (_secTimer >= 1.0f)
                    {
                        SingleTon<AudioManager>.Instance.Play(SingleTon<LevelAudioHolder>.Instance.timerRedAudioClip,
                                                              SingleTon<LevelAudioHolder>.Instance.gameObject.transform);
                        _secTimer = 0.0f;
                    }
                    HUD.Instance.IsTimerBelowTen = true;
                }
            }

            // Runs even after _executeOnce is set, driving the fade each frame until
            // WaitForScreenFade clears it.
            if (_screenFade != null)
            {
                WaitForScreenFade(winID);
            }
        }
        /// <summary>
        /// The loser holds a dead idle pose while both players wait in SpecialMoveWait and the HUD
        /// is hidden. The vignette is parented to the HUD so the fade can cover the repositioning
        /// done in WaitForScreenFade.
        /// </summary>
        void StartFinisherMove(int WinnnerId)
        {
            SingleTon<Privador.GameManager>.Instance.HUD.GetComponent<HUD>().EnableHUDElements(false);
            player1.ChangeState(Privador.GameConsts.Enums.PlayerStates.SpecialMoveWait);
            player2.ChangeState(Privador.GameConsts.Enums.PlayerStates.SpecialMoveWait);

            if (WinnnerId == 1)
            {
                player2.AnimController.SetDeadIdle();
                player1.AnimController.SetAttackIndex(0);
                player2.AnimController.SetAttackIndex(0);
            }
            else
            {
                player1.AnimController.SetDeadIdle();
                player2.AnimController.SetAttackIndex(0);
                player1.AnimController.SetAttackIndex(0);
            }

            //start Screen Fade OUT and IN
            GameObject Hud = SingleTon<Privador.GameManager>.Instance.HUD;
            if (Hud != null)
            {
                _screenFade = Instantiate(Resources.Load("ButtonPrefab/VignetEff", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                if (_screenFade == null)
                {
                    Debug.Log("img is null ");
                }
                _screenFade.transform.parent = Hud.transform;
                _screenFade.transform.localPosition = Vector3.zero;
                _screenFade.transform.localScale = new Vector3(20.0f, 20.0f, 1.0f);
            }
            _executeOnce = true;
        }
        /// <summary>
        /// Because StartFinisherMove puts both players in SpecialMoveWait, this stays true once a
        /// finisher has begun.
        /// </summary>
        bool IsPlayerInSplMove()
        {
            if (player1.AnimController.GetSpecialMove() || player2.AnimController.GetSpecialMove())
            {
                return true;
            }
            if (player1.CurrentPlayerState == Privador.GameConsts.Enums.PlayerStates.SpecialMove)
            {
                return true;
            }
            if (player1.CurrentPlayerState == Privador.GameConsts.Enums.PlayerStates.SpecialMoveWait)
            {
                return true;
            }
            if (player1.CurrentPlayerState == Privador.GameConsts.Enums.PlayerStates.SpecialMoveReceive)
            {
                return true;
            }
            if (player2.CurrentPlayerState == Privador.GameConsts.Enums.PlayerStates.SpecialMove)
            {
                return true;
            }
            if (player2.CurrentPlayerState == Privador.GameConsts.Enums.PlayerStates.SpecialMoveReceive)
            {
                return true;
            }
            if (player2.CurrentPlayerState == Privador.GameConsts.Enums.PlayerStates.SpecialMoveWait)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Steps through the fade by the VignetEffect flags. While the screen is covered, it snaps
        /// both players to their base positions and allows fade-out. On the first frame alpha drops
        /// below 1, it calls HardSnapToTarget and stops both players. Once fade-out is over, it
        /// removes the vignette and continues the finisher.
        /// </summary>
        void WaitForScreenFade(int winnerId)
        {
            if (_screenFade.GetComponent<VignetEffect>().FadeInOver == true && _screenFade.GetComponent<VignetEffect>().CanStartFadeOut == false)
            {
                player1.transform.position = Privador.GameConsts.Consts.player1BaseLocalPos; 
                player2.transform.position = Privador.GameConsts.Consts.player2BaseLocalPos; 
                _screenFade.GetComponent<VignetEffect>().CanStartFadeOut = true;
                player1.ChangeState(Privador.GameConsts.Enums.PlayerStates.SpecialMoveWait);
                player2.ChangeState(Privador.GameConsts.Enums.PlayerStates.SpecialMoveWait);
            }
            if (_screenFade.GetComponent<VignetEffect>().CanStartFadeOut == true && !_screenFade.GetComponent<VignetEffect>().FadeOutOver)
            {
                // _prevAlphaVal holds last frame's alpha, so this fires once, on the frame the
                // fade-out first lowers it from full.
                if (_screenFade.GetComponent<UnityEngine.UI.Image>().color.a < 1.0f && _prevAlphaVal == 1.0f)
                {
                    player1.Combat.HardSnapToTarget(1.64F);
                    player1.AnimController.SetMoveSpeed(0);
                    player2.AnimController.SetMoveSpeed(0);
                }
                _prevAlphaVal = _screenFade.GetComponent<UnityEngine.UI.Image>().color.a;
            }
            if (_screenFade.GetComponent<VignetEffect>().FadeOutOver == true)
            {
                Destroy(_screenFade);
                _screenFade = null;
                // A player1 win needs the swipe prompt, whose result reaches
                // FightManager.OnSwiped; any other winner goes through OnRoundOver to player2's
                // finisher.
                if (winnerId == 1)
                {
                    GameObject QtObj = Instantiate(Resources.Load("ButtonPrefab/QTSwipe", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                    if (QtObj == null)
                    {
                        Debug.Log("img is null ");
                    }
                    GameObject Hud = SingleTon<Privador.GameManager>.Instance.HUD;
                    QtObj.transform.parent = Hud.transform;
                    QtObj.transform.localPosition = Vector3.zero;
                }
                else
                {
                    if (OnRoundOver != null)
                    {
                        OnRoundOver();
                    }
                }
            }
        }
        /// <summary>
        /// Lower health percentage loses: 40 against 55 gives winID 2, and equal values give 3.
        /// </summary>
        void TimeUp()
        {
            if (player1.Health.GetCurrentHealthPercentage() == player2.Health.GetCurrentHealthPercentage())
            {
                winID = 3;
            }
            else
            {
                winID = player1.Health.GetCurrentHealthPercentage() < player2.Health.GetCurrentHealthPercentage() ? 2 : 1;
            }
            SingleTon<LevelManager>.Instance.ShowRoundWinner(winID, true);
            UnlockRageMoveAchievements();
            roundStatus = Privador.GameConsts.Enums.RoundStatus.Finished;
        }

        /// <summary>
        /// Counts special moves in this round; three or more tracks both achievements.
        /// </summary>
        void UnlockRageMoveAchievements()
        {
            if (_specialMoveCounter >= 2)
            {
                SingleTon<AchievementTracker>.Instance.TrackAchievement("Double Rager", false);
            }

            if (_specialMoveCounter >= 3)
            {
                SingleTon<AchievementTracker>.Instance.TrackAchievement("Triple Rager", false);
            }
        }

        public bool IsFinished()
        {
            return roundStatus == Privador.GameConsts.Enums.RoundStatus.Finished;
        }
        public void IncrementSpecialMoveCounter()
        {
            _specialMoveCounter++;
        }
        public int GetSpecialMoveCounter()
        {
            return _specialMoveCounter;
        }
    }

    public List<Round> rounds = new List<Round>();

    private int _swipeId = 0;
    /// <summary>
    /// Random.Range with ints excludes the maximum, giving 1 to 9, so move 1 is picked in 5 of 9
    /// cases and move 2 otherwise. Both players get the same ID so the attack and reaction
    /// animations match.
    /// </summary>
    public IEnumerator SetPlayer2FinisherMove(float delay)
    {
        yield return new WaitForSeconds(delay);
        player2.ChangeState(Privador.GameConsts.Enums.PlayerStates.FinisherMove);
        player1.ChangeState(Privador.GameConsts.Enums.PlayerStates.FinisherMoveReceive);
        if (UnityEngine.Random.Range(1, 10) <= 5)
        {
            player1.AnimController.SetFinisherMoveID(player2.m_FinisherMoveId1);
            player2.AnimController.SetFinisherMoveID(player2.m_FinisherMoveId1);
        }
        else
        {
            player1.AnimController.SetFinisherMoveID(player2.m_FinisherMoveId2);
            player2.AnimController.SetFinisherMoveID(player2.m_FinisherMoveId2);
        }

    }

    // Use this for initialization
    void Start()
    {
        // These events are static, so OnDestroy must remove the same handlers or the events keep
        // referencing this object.
        FinisherReaction.StartWinMsgDelay += PlayerWonMsg;
        SetNumberOfRoundsToWin();
        Privador.QTSwipe.OnClicked += OnSwiped;
        Round.OnRoundOver += OnRoundCompleted;
    }

    public override void OnDestroy()
    {
        Privador.QTSwipe.OnClicked -= OnSwiped;
        Round.OnRoundOver -= OnRoundCompleted;
        FinisherReaction.StartWinMsgDelay -= PlayerWonMsg;
    }

    // Update is called once per frame
    void Update()
    {
        // While LevelManager holds play, a running fight freezes entirely; before the first round
        // it still falls through so a round can start.
        if (SingleTon<LevelManager>.Instance.CanContinuePlay == false && _currentRound != null)
        {
            return;
        }

        if (player1 == null || player2 == null)
        {
            return;
        }

        // A round finished by TimeUp or ShowRoundWinner is replaced on the next frame once the
        // intro is done; the old one stays in rounds for GetFightWinner.
        if (_currentRound == null || _currentRound.IsFinished())
        {
            if (SingleTon<LevelManager>.Instance.LevelIntroDone)
            {
                StartNewRound();
            }
        }

        UpdateRounds();
    }

    private void OnRoundCompleted()
    {
        StartCoroutine(SetPlayer2FinisherMove(0.5f));
    }

    private void SetNumberOfRoundsToWin()
    {
        // Strict majority: 4 rounds give 4/2+1 = 3, and 3 rounds give (int)(1.5+0.5) = 2.
        if (totalNoOfRounds % 2 == 0)
        {
            _noOfRoundsToWin = (totalNoOfRounds / 2) + 1;
        }
        else
        {
            _noOfRoundsToWin = (int) (totalNoOfRounds / 2f + 0.5f);
        }
    }

    /// <summary>
    /// With the index back at 0, the next StartNewRound creates round 1 once LevelManager's intro
    /// has run again.
    /// </summary>
    public void ResetFight()
    {
        _currentRound = null;
        _currentRoundIndex = 0;
        rounds.Clear();
        SingleTon<LevelManager>.Instance.ResetLevelIntro();
    }

    private void DeletePlayers()
    {
        Destroy(player1.gameObject);
        Destroy(player2.gameObject);

        player1 = player2 = null;
    }

    /// <summary>
    /// Fills only missing references, looking the players up by the Player1 and Player2 tags.
    /// </summary>
    private void GetPlayers()
    {
        if (player1 == null)
        {
            player1 = GameObject.FindGameObjectWithTag("Player1").GetComponent<Privador.Player>();
        }

        if (player2 == null)
        {
            player2 = GameObject.FindGameObjectWithTag("Player2").GetComponent<Privador.Player>();
        }
    }

    private void StartNewRound()
    {
        _currentRoundIndex += 1;

        SingleTon<Privador.GameManager>.Instance.HUD.GetComponent<HUD>().EnableHUDElements(true);
        // The Round constructor already writes the full time to the HUD timer.
        Round round = new Round(_currentRoundIndex, this.timeOfEachRound);

        // Before starting a round make sure players are revived
        player1.Health.Revive();
        // Without this, health left dead from the last round would produce a knockout as soon as
        // the new round is in progress.
        player2.Health.Revive();

        // Provide players to the round before starting
        round.player1 = player1;
        round.player2 = player2;

        // Set this round as the new round
        _currentRound = round;

        // Add to the list of rounds
        rounds.Add(round);

        SingleTon<LevelManager>.Instance.ShowRoundNum(_currentRoundIndex);
    }

    private void UpdateRounds()
    {
        foreach (Round round in rounds)
        {
            round.Update();
        }
    }

    /// <summary>
    /// A draw round counts as a win for both. Example with 3 rounds (2 to win): if player1 wins
    /// rounds 1 and 2, that is 2 to 0 over 2 finished rounds, so Player1. One win each plus a draw
    /// gives 2 to 2, and once all 3 are finished, Draw. NONE means the fight goes on.
    /// </summary>
    public Winner GetFightWinner()
    {
        int player1_won_rounds = 0;
        int player2_won_rounds = 0;
        int total_rounds_finished = 0;

        foreach (Round round in rounds)
        {
            if (round.winID == 1)
            {
                player1_won_rounds++;
            }
            else if (round.winID == 2)
            {
                player2_won_rounds++;
            }
            else if (round.winID == 3)
            {
                player1_won_rounds++;
                player2_won_rounds++;
            }

            if (round.IsFinished())
            {
                total_rounds_finished++;
            }
        }

        // check if the round is draw
        if (player1_won_rounds == player2_won_rounds && total_rounds_finished == totalNoOfRounds)
        {
            return Winner.Draw;
        }
        if (player1_won_rounds >= _noOfRoundsToWin && player1_won_rounds > player2_won_rounds && total_rounds_finished >= player1_won_rounds)
            return Winner.Player1;
        else if (player2_won_rounds >= _noOfRoundsToWin && player2_won_rounds > player1_won_rounds && total_rounds_finished >= player2_won_rounds)
            return Winner.Player2;
        else
            return Winner.NONE;
    }

    /// <summary>
    /// NONE kills player2 and shows the winner after 1.5 s. Each direction starts player1's
    /// finisher with one of four IDs, two taken from each player's finisher set.
    /// </summary>
    private void OnSwiped(Privador.GameConsts.Enums.SwipeStates sStates)
    {
        switch (sStates)
        {
            case Privador.GameConsts.Enums.SwipeStates.NONE:
                player2.AnimController.SetDeathAnim();
                StartCoroutine(ShowRoundWinner(1.5f));
                _swipeId = 0;
                break;
            case Privador.GameConsts.Enums.SwipeStates.Swipe_Down:
                player1.ChangeState(Privador.GameConsts.Enums.PlayerStates.FinisherMove);
                player2.ChangeState(Privador.GameConsts.Enums.PlayerStates.FinisherMoveReceive);
                player1.AnimController.SetFinisherMoveID(player1.m_FinisherMoveId2);
                player2.AnimController.SetFinisherMoveID(player1.m_FinisherMoveId2);
                _swipeId = 1;
                break;
            case Privador.GameConsts.Enums.SwipeStates.Swipe_Left:
                player1.ChangeState(Privador.GameConsts.Enums.PlayerStates.FinisherMove);
                player2.ChangeState(Privador.GameConsts.Enums.PlayerStates.FinisherMoveReceive);
                player1.AnimController.SetFinisherMoveID(player2.m_FinisherMoveId2);
                player2.AnimController.SetFinisherMoveID(player2.m_FinisherMoveId2);
                _swipeId = 2;
                break;
            case Privador.GameConsts.Enums.SwipeStates.Swipe_Up:
                player1.ChangeState(Privador.GameConsts.Enums.PlayerStates.FinisherMove);
                player2.ChangeState(Privador.GameConsts.Enums.PlayerStates.FinisherMoveReceive);
                player1.AnimController.SetFinisherMoveID(player2.m_FinisherMoveId1);
                player2.AnimController.SetFinisherMoveID(player2.m_FinisherMoveId1);
                _swipeId = 3;
                break;
            case Privador.GameConsts.Enums.SwipeStates.Swipe_Right:
                player1.ChangeState(Privador.GameConsts.Enums.PlayerStates.FinisherMove);
                player2.ChangeState(Privador.GameConsts.Enums.PlayerStates.FinisherMoveReceive);
                player1.AnimController.SetFinisherMoveID(player1.m_FinisherMoveId1);
                player2.AnimController.SetFinisherMoveID(player1.m_FinisherMoveId1);
                _swipeId = 4;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Runs when a finisher reaction asks for the win message, adding half a second to its delay.
    /// </summary>
    private void PlayerWonMsg(float delay)
    {
        StartCoroutine(ShowRoundWinner(delay + 0.5f));
    }
    /// <summary>
    /// Uses whichever round is current when the wait ends; marking it Finished is what lets Update
    /// start the next round.
    /// </summary>
    public IEnumerator ShowRoundWinner(float delay)
    {
        yield return new WaitForSeconds(delay);
        SingleTon<LevelManager>.Instance.ShowRoundWinner(_currentRound.winID, false);
        _currentRound.roundStatus = Privador.GameConsts.Enums.RoundStatus.Finished;
    }

    /// <summary>
    /// Requires a current round, as does GetCurruntRoundSplMoveCounter.
    /// </summary>
    public void IncrementSpecialMoveCounter()
    {
        _currentRound.IncrementSpecialMoveCounter();
    }

    public int GetCurruntRoundSplMoveCounter()
    {
        return _currentRound.GetSpecialMoveCounter();
    }

    /// <summary>
    /// None before any round exists.
    /// </summary>
    public Privador.GameConsts.Enums.RoundStatus GetCurrentRoundStatus()
    {
        if (_currentRound != null)
        {
            return _currentRound.roundStatus;
        }
        else
        {
            return Privador.GameConsts.Enums.RoundStatus.None;
        }
    }

    public bool IsCurrentRoundIsInProgress
    {
        get
        {
            if (_currentRound != null)
            {
                return (_currentRound.roundStatus == Privador.GameConsts.Enums.RoundStatus.InProgress);
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// This is what sets the current round InProgress, the only status in which Round.Update acts.
    /// </summary>
    public void StartCurrentRound()
    {
        if (_currentRound != null)
        {
            _currentRound.StartRound();
        }
    }


}
