/*
 * Drives a fight level. Awake creates the in-game menu, and Start hooks intro objects into the
 * camera, then either begins an arcade match or shows the tournament fixture. StartGame loads both
 * fighters in a coroutine that waits for PlayersList, makes each the other's combat target and
 * hands them to FightManager. Round coroutines clear CanContinuePlay while banner text plays:
 * ShowRoundNumber starts a round, and ShowRoundWin either ends the fight or fades out and reloads
 * both players. A quick-time event from DeploySpecialMove reports back through QTSucessOrFail.
 */
using System.Collections;

using UnityEngine;

using Privador;
using Privador.UI;

using MeldeLia;

public class LevelManager : SingleTon<LevelManager> {

	/// <summary>
	/// Set by ShowFightWinner so the winner sequence starts at most once; nothing in this class
	/// sets it back to false.
	/// </summary>
	private bool 		_fightWinnerDisplayed;

	private Player		_player1;
	private Player		_player2;

	private CameraManager _camMgr;
	private GameObject  _introObj;
	private GameObject	_inGameMenu;

	public PlayersList list;

	/// <summary>
	/// LevelStateUpdate switches on this value, but none of its cases do anything.
	/// </summary>
	public LevelState currentLevelState;

	public enum LevelState{
		None,
		LocationIntro,
		Char1Intro,
		Char2Intro,
		InFight,
		EndFight
	}

	/// <summary>
	/// False while round banners and fades run; it becomes true after "FIGHT!" and in the fade-in
	/// callback after a round reset.
	/// </summary>
	public bool CanContinuePlay{get; private set;}
	
	public bool LevelIntroDone {get; set;}

	public bool fightMsgShown {get; set;}

	private void Awake(){
		_inGameMenu = Instantiate( Resources.Load("UI/InGameMenu"), Vector3.zero, Quaternion.identity ) as GameObject;
	}
	private void Start(){

		_camMgr = CameraManager.Instance;

		_introObj = GameObject.Find("Intro_Animation_objects");
		if (_introObj){
			_camMgr.GetIntroObjects( _introObj.transform );
		}

		// Only the arcade path loads players here; the tournament path clears the opponent list
		// and shows the fixture instead.
		if (SingleTon<GameManager>.Instance.gameType == GameConsts.Enums.GameType.Arcade)
			StartGame();

		else{
			//Prepare list of players remaining intoreneratio
			SingleTon<TournamentManager>.Instance._deathMatchOpponents = null;
			
			//Show the fixture
			HUD.Instance.ShowTournamentFixure(true);//For death match

		}
		// The handler is attached to an event on the QTButtonManager type, so OnDestroy must
		// remove it or the event would keep calling into a destroyed level.
		QTButtonManager.QuickTimeOutput += QTSucessOrFail;

		//if the audio manager not aready there, create it
		var audioManager = FindObjectOfType( typeof( LevelAudio ) ) as LevelAudio;
		// LevelAudio is created from its prefab only when none exists in the scene.
		if (null == audioManager)
			Instantiate( Resources.Load( "Audio/LevelAudio" ), Vector3.zero, Quaternion.identity );

		SingleTon<GameManager>.Instance.SetGameState( GameManager.GameState.InGame );
	}

	public void StartGame(){
		LoadPlayers();
		UIScreenManager.Instance.GoToScreen( UIEnums.UIScreenID.HUD );

		StartIntro();
	}

	public void StartIntro(){
		//This should be just true only for first level
		if (_introObj){
			_camMgr.SetState( GameConsts.Enums.CameraStates.LocationIntro );
		}
		else {
			_camMgr.SetState( GameConsts.Enums.CameraStates.Fighting );
		}
	}


	public override void OnDestroy(){
		QTButtonManager.QuickTimeOutput -= QTSucessOrFail;
	}

	/// <summary>
	/// Loads the players.
	/// </summary>
	public void LoadPlayers(){
		// Started by name, so it can also be stopped by that name.
		StartCoroutine("LoadAndInitializePlayers");
	}

	IEnumerator LoadAndInitializePlayers(){
		// Polls once per frame until the PlayersList singleton exists.
		while(SingleTon<PlayersList>.Instance==null){
			yield return null;
		}
		var p1 = SingleTon<PlayersList>.Instance.LoadPlayer( SingleTon<GameManager>.Instance.player1, GameConsts.Enums.PlayerType.Player1 );
		var p2 = SingleTon<PlayersList>.Instance.LoadPlayer( SingleTon<GameManager>.Instance.player2, GameConsts.Enums.PlayerType.Player2 );
		// States and combat targets are set only after the end of the frame in which both players
		// were loaded.
		yield return new WaitForEndOfFrame();

		if (p1 != null){
			p1.ChangeState( GameConsts.Enums.PlayerStates.Idle );
			p1.Combat.target = p2.transform;
		}

		if (p2 != null){
			p2.ChangeState( GameConsts.Enums.PlayerStates.Idle );
			//Set ai controller
			p2.GetOrAddComponent<AIController>();
			p2.Combat.target = p1.transform;
			//Set tutorial player
			if (!SaveManager.GetBool("TutorialDone") && SingleTon<GameManager>.Instance.gameType == GameConsts.Enums.GameType.Arcade ){
				p2.GetOrAddComponent<TutorialAI>();
				SingleTon<GameManager>.Instance.IsFirstFight = true;
				SingleTon<GameManager>.Instance.IsTutorialActive = true;
			}
			//Set health values for first match as per tutorial requirement
			if (SingleTon<GameManager>.Instance.IsFirstFight)
				p2.Health.ReduceTotalHealthBy( 0.25f );
		}
		// FightManager receives the loaded players here, after the end-of-frame wait.
		SingleTon<FightManager>.Instance.player1 = p1;
		SingleTon<FightManager>.Instance.player2 = p2;

		_player1 = p1;
		_player2 = p2;

		// The HUD special-move sliders are reset 0.2 s after the players are assigned.
		yield return new WaitForSeconds(0.2f);
		//Adjust all power sliders
		HUD.Instance.ResetSpecialMove( _player1.playerType );
		HUD.Instance.ResetSpecialMove( _player2.playerType );
	}

	public void ShowRoundNum( int num ){
		// The string overload of StartCoroutine passes num as the coroutine's single argument.
		StartCoroutine("ShowRoundNumber", num );
	}

	/// <summary>
	/// Displays the round number on the screen and displays FIGHT! when its action time.
	/// </summary>
	/// <returns>The round number.</returns>
	IEnumerator ShowRoundNumber( int num ){
		CanContinuePlay = false;
		yield return StartCoroutine( Gratification.Instance.LevelUpText( "Round " + num, 0.8f ) );
		yield return StartCoroutine( Gratification.Instance.LevelUpText( "FIGHT!", 0.8f ) );
		CanContinuePlay = true;
		// The round starts in FightManager only after both the round and "FIGHT!" banners have
		// finished.
		SingleTon<FightManager>.Instance.StartCurrentRound();

		// The power-up tutorial appears one second after the round starts, and only while the
		// tutorial is active and not yet started.
		if (SingleTon<GameManager>.Instance.IsTutorialActive && !SingleTon<TutorialManager>.Instance.IsTutorialStarted){
			//Start Tutorials
			yield return new WaitForSeconds(1.0f);
			HUD.Instance.ShowPowerUpTutorial();
		}
	}

	public void ShowRoundWinner( int id, bool isTimeUp = false ){
		StartCoroutine( ShowRoundWin( id, isTimeUp ) );
	}

	/// <summary>
	/// Displays the round win information i.e. the winner name and decides whether fight is over.
	/// </summary>
	/// <returns>The round win.</returns>
	IEnumerator ShowRoundWin( int id, bool isTimeUp = false ){
		CanContinuePlay = false;
		yield return StartCoroutine( Gratification.Instance.LevelUpText( isTimeUp ? "TIME UP!" : "ROUND FINISHED!", 1.0f ) );
		string resultText = string.Empty;
		// Id 1 shows a win, 2 a loss and 3 a draw; any other id leaves resultText empty, and the
		// empty banner still plays.
		switch (id){
		case 1:
			resultText = "YOU WON"; 
			break;
		case 2:
			resultText = "YOU LOST"; 
			break;
		case 3:
			resultText = "DRAW!"; 
			break;	
		}

		yield return StartCoroutine( Gratification.Instance.LevelUpText( resultText, 1.0f ) );

		var winner = SingleTon<FightManager>.Instance.GetFightWinner();

		// Winner.NONE means the fight goes on: instead of a winner screen, an interstitial may
		// show and the players are rebuilt for the next round.
		if (winner != GameConsts.Enums.Winner.NONE){
			SingleTon<GameManager>.Instance.DisableAllPowerups();
			if (SingleTon<GameManager>.Instance.gameType == GameConsts.Enums.GameType.Arcade){
				Debug.Log( "Fight finished winner is : " + winner);
				ShowFightWinner( winner );

				//Do quest
				if (winner == GameConsts.Enums.Winner.Player1){
					SingleTon<QuestManager>.Instance.DoneQuestEvent( GameConsts.Enums.QuestEventType.ArcadeWin );
				}
			}
			else if (SingleTon<GameManager>.Instance.gameType == GameConsts.Enums.GameType.Tournament){
				// In a tournament the fight is reset and the winner goes to TournamentManager
				// instead of showing the arcade winner screen.
				SingleTon<FightManager>.Instance.ResetFight();
				SingleTon<TournamentManager>.Instance.FinishedTournamentFight( winner );
			}
		}
		else{
			if (PrivadorAds.GetInstance())
			{
				PrivadorAds.GetInstance().ShowInterstitial();
			}
			// ResetPlayers is passed as this fade's callback, and the round wins are shown on the
			// HUD meanwhile.
			CameraFade.StartAlphaFade( Color.black, false, 1.5f, 0.3f, ResetPlayers );
			HUD.Instance.DisplayWins( id );
		}
	}

	/// <summary>
	/// Resets the state and positions of players when round is over
	/// </summary>
	void ResetPlayers(){
		//Remove players
		Destroy( _player1.gameObject );
		// Both fighters are destroyed and reloaded from scratch instead of moved back into place.
		Destroy( _player2.gameObject );

		//Recreate players
		LoadPlayers();
		CameraManager.Instance.ResetImmediate = true;
		// Play is re-enabled only by this fade-in's callback.
		CameraFade.StartAlphaFade( Color.black, true, 1.5f, 0.0f, ()=>{ CanContinuePlay = true; });
	}

	public void ShowFightWinner( GameConsts.Enums.Winner winner ){
		if (!_fightWinnerDisplayed){
			StartCoroutine( "ShowFightWinnerInfo", winner );
			_fightWinnerDisplayed = true;
		}
	}
	
	/// <summary>
	/// Shows the fight winner info.
	/// </summary>
	/// <returns>The fight winner info.</returns>
	IEnumerator ShowFightWinnerInfo( GameConsts.Enums.Winner winner ){
		CanContinuePlay = false;
		string wonText = string.Empty;
		GameConsts.Enums.GameOverState state = GameConsts.Enums.GameOverState.None;

		Transform playerWon = null;
		Transform looser = null;
		// For a draw, Player1 is used as the displayed winner and Player2 is hidden.
		switch (winner){
			case GameConsts.Enums.Winner.Player1:
				wonText = "YOU WON THE FIGHT!";
				state = GameConsts.Enums.GameOverState.ArcadeWon;
				playerWon = SingleTon<GameManager>.Instance.GetPlayerGO( GameConsts.Enums.PlayerType.Player1 ).transform;
				looser = SingleTon<GameManager>.Instance.GetPlayerGO( GameConsts.Enums.PlayerType.Player2 ).transform;
			break;
			
			case GameConsts.Enums.Winner.Player2:
				wonText = "YOU HAVE LOST THE FIGHT!";
				state = GameConsts.Enums.GameOverState.ArcadeMatchLost;
				playerWon = SingleTon<GameManager>.Instance.GetPlayerGO( GameConsts.Enums.PlayerType.Player2 ).transform;
				looser = SingleTon<GameManager>.Instance.GetPlayerGO( GameConsts.Enums.PlayerType.Player1 ).transform;
			break;
			
			case GameConsts.Enums.Winner.Draw:
				wonText = "THIS FIGHT IS A DRAW!";
				state = GameConsts.Enums.GameOverState.ArcadeDraw;
				playerWon = SingleTon<GameManager>.Instance.GetPlayerGO( GameConsts.Enums.PlayerType.Player1 ).transform;
				looser = SingleTon<GameManager>.Instance.GetPlayerGO( GameConsts.Enums.PlayerType.Player2 ).transform;
			break;
		
			default:

			break;
		}
		yield return StartCoroutine( Gratification.Instance.LevelUpText( wonText ) );
		// The loser is hidden before the camera switches to the winner.
		looser.gameObject.SetActive( false );
		CameraManager.Instance.SetPlayerWonState( playerWon );
		HUD.Instance.ShowGameOver( state );
	}

	public void ResetLevelIntro(){
		LevelIntroDone = false;
		CanContinuePlay = false;
	}

	void Update(){

		if (Input.GetKeyDown(KeyCode.G))
		{
			// The G key triggers a special move directly.
			DeploySpecialMove();	
		}
		LevelStateUpdate();
	}

	void LevelStateUpdate(){
		switch(currentLevelState){
			case LevelState.LocationIntro:
			break;
			case LevelState.Char1Intro:
			break;
			case LevelState.Char2Intro:
			break;
		}	
	}

	public void DeploySpecialMove(){
		// The spawned quick-time prefab reports its result through QuickTimeOutput to
		// QTSucessOrFail.
		Instantiate(Resources.Load("ButtonPrefab/QTButtonManager",typeof(GameObject)),Vector3.zero,Quaternion.identity);
		_player1.ChangeState( GameConsts.Enums.PlayerStates.SpecialMoveWait );
		_player2.ChangeState( GameConsts.Enums.PlayerStates.SpecialMoveWait );
	}

	void QTSucessOrFail(bool isSuccess) {
		
		if(isSuccess){
			_player1.ChangeState( GameConsts.Enums.PlayerStates.SpecialMove );
			_player2.ChangeState( GameConsts.Enums.PlayerStates.SpecialMoveReceive );
			// Both animators get player1's move ID so the attack and the receive play the same
			// move; player2 is then snapped by that move's offset.
			_player1.AnimController.SetSpecialMoveID( _player1.m_SpecialMoveId );
			_player2.AnimController.SetSpecialMoveID( _player1.m_SpecialMoveId );
			_player2.Combat.HardSnapToTarget( SingleTon<SpecialMoveManager>.Instance.GetOffsetValue( _player1.m_SpecialMoveId ) );
		}
		else{
			// A failed quick-time event returns both players to Idle.
			_player1.ChangeState(GameConsts.Enums.PlayerStates.Idle);
			_player2.ChangeState(GameConsts.Enums.PlayerStates.Idle);
		}
	}
}
