/*
 * Holds session state for the whole game as a singleton: the current game state along with the
 * state before it, the scene to load next, the chosen fighters, a bit set of active power-ups, and
 * tournament fixtures and locations. Every level change goes through the "Loading" scene, with the
 * real target left in SceneToLoad. Coins, power-up counts and special-move hint flags are saved
 * through SaveManager under keys from GameConsts.Prefs. Analytics calls are passed on to one
 * analytics instance. Calls must run in order: set SceneToLoad before the argument-less LoadLevel,
 * and call InitializeTournamentLocations before StartTournamentMatch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Privador.UI;

namespace Privador
{
	public class GameManager : SingleTon<GameManager> 
	{
        #region Enumerators
        public enum GameState
        {
            NullState,              // Game's Start up.
            Intro,
            Menu,                   // Main Menu
            Loading,                // Loading The Level
            InGame,
            Paused,                 // Pause
            EndGame,
            Quitting                // Final state.
        }
        #endregion

        /// <summary>
        /// Changed only through SetGameState, which also records the old value for Pause.
        /// </summary>
        public GameState gameState
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the level to load once the "Loading" scene is up; LevelLoadManager reads it when
        /// it starts.
        /// </summary>
        public GameConsts.Enums.Scenes SceneToLoad
        {
            get;
            set;
        }

        /// <summary>
        /// Chosen fighters, changed through SetPlayer1Model and SetPlayer2Model.
        /// </summary>
        public GameConsts.Enums.Players player1 = GameConsts.Enums.Players.Akira;
        public GameConsts.Enums.Players player2 = GameConsts.Enums.Players.Johny;

        #region INSTANCE VARIABLES

        public GameConsts.Enums.GameType gameType;
        public GameConsts.Enums.Difficulty Difficulty
        {
            get;
            set;
        }
        public GameConsts.Enums.TournamentState TournamentState
        {
            get;
            private set;
        }

        /// <summary>
        /// Bit set of PowerupFlags, changed through EnablePowerUp, DisablePowerUp and
        /// DisableAllPowerups.
        /// </summary>
        public GameConsts.Enums.PowerupFlags activePowerups;

        //Location Intro
        public bool ShowLocationIntro
        {
            get;
            set;
        }

        //Tutorial
        public bool IsTutorialActive
        {
            get;
            set;
        }
        
        public bool IsContestMsgShown
        {
            get;
            set;
        }

        public bool IsTutorialMessageBeingDisplayed
        {
            get;
            set;
        }

		public bool IsFirstFight
		{
			get;
			set;
		}

		public UIEnums.UIScreenID screenToStart = UIEnums.UIScreenID.NONE;

        //Login
        public string googleID = string.Empty;
        public string facebookID = string.Empty;

		//All Match Fixtures (Arcade Mode)
		public Dictionary<int, List<GameConsts.Enums.Players>> tournamentFixure = new Dictionary<int, List<GameConsts.Enums.Players>>();

		//Tournament
		public Dictionary<GameConsts.Enums.Players, DMPlayerUI.PlayerState> deathMatchFixture = new Dictionary<GameConsts.Enums.Players, DMPlayerUI.PlayerState>();
		/// <summary>
		/// Filled by InitializeTournamentLocations; StartTournamentMatch indexes it with
		/// deathMatchCurrentIndex, which must lie within the list.
		/// </summary>
		public List<GameConsts.Enums.Scenes> tournamentLocations;
		public int deathMatchCurrentIndex;

        //Server data
        public GameConsts.Enums.ForceUpdateType displayVersionType;
        #endregion

        #region ACCESSORS-MUTATORS

        public GameObject HUD
		{
			get 
			{
				// Unity's overloaded null check also treats a destroyed object as null. After the
				// HUD is destroyed, the next get searches by tag again, and if nothing is tagged
				// "HUD" the search runs on every call.
				if(_hud == null)
				{
					_hud = GameObject.FindGameObjectWithTag("HUD");
				}
					
				return _hud;
			}
		}

        #endregion

        #region CACHE VARIABLES

        private GameState _previousState;
		private GameObject _hud;
		private Player _player1, _player2;


        #endregion

        #region UNITY FUNCTIONS

        private void Awake()
        {
            SingleTon<GameManager>.DoNotDestroyOnLoad = true;

            // Starting at NONE makes the argument-less LoadLevel do nothing and makes
            // LoadNextLevel fall back to MainMenu until a scene is chosen.
            SceneToLoad = GameConsts.Enums.Scenes.NONE;

            //Initial Player Data
            SingleTon<PlayerProperties>.Instance.InitializeData();
        }

        private void OnApplicationQuit()
        {
            SetGameState(GameState.Quitting);
        }
        #endregion

        #region FUNCTIONS

        public void SetGameState(GameState state)
        {
            // The outgoing state is stored first so that Pause(false) can restore it.
            _previousState = gameState;
            gameState = state;
        }

        public void SetTournamentState(GameConsts.Enums.TournamentState state)
        {
            TournamentState = state;
        }

        /// <summary>
        /// Pausing twice is ignored so _previousState still holds the pre-pause state. Unpausing
        /// restores _previousState only from the paused state.
        /// </summary>
        public void Pause(bool pause)
        {
            if (pause && (gameState != GameState.Paused))
            {
                SetGameState(GameState.Paused);
            }
            else if (!pause && (gameState == GameState.Paused))
            {
                SetGameState(_previousState);
            }
        }

        public void LoadLevel()
        {
            // Loads the "Loading" scene, the same text as SceneToLoad's SceneStrings.loading, only
            // when a target is set. The target level is then read back from SceneToLoad.
            if (SceneToLoad != GameConsts.Enums.Scenes.NONE)
            {
                Application.LoadLevel("Loading");
            }
        }

		public void LoadLevel(GameConsts.Enums.Scenes scene)
		{
			// Unlike the argument-less overload, this loads the Loading scene even when scene is
			// NONE.
			SceneToLoad = scene;

			Application.LoadLevel("Loading");
		}

        /// <summary>
        /// Moves SceneToLoad one step forward in enum order and falls back to MainMenu when
        /// SceneToLoad is NONE or the next value is no level (Loading or NONE).
        /// </summary>
        public void LoadNextLevel()
        {
            if (SceneToLoad != GameConsts.Enums.Scenes.NONE)
            {
                GameConsts.Enums.Scenes nextScene = GetNextLevel();

                // Traced: from BasketBall the next value, BoxingRing (1), is below Loading (4) and
                // is kept. From Dockyard the next is MainMenu (3), which is also kept. From
                // MainMenu the next is Loading (4), which is replaced by MainMenu.
                if (nextScene < GameConsts.Enums.Scenes.Loading)
                {
                    SceneToLoad = nextScene;
                }
                else
                {
                    Debug.Log("[LOAD NEXT LEVEL] - Next Level is NONE, hence loading MainMenu...");
                    SceneToLoad = GameConsts.Enums.Scenes.MainMenu;
                }
            }
            else
            {
                Debug.Log("[LOAD NEXT LEVEL] - SceneToLoad is null hence loading mainmenu");
                SceneToLoad = GameConsts.Enums.Scenes.MainMenu;
            }

            Application.LoadLevel("Loading");
        }

		private GameConsts.Enums.Scenes GetNextLevel()
		{
			// Depends only on the declaration order of Enums.Scenes; LoadNextLevel calls this only
			// after ruling out NONE.
			int sceneIndex = (int)SceneToLoad;
			sceneIndex++;

			return (GameConsts.Enums.Scenes)sceneIndex;
		}

        public void RestartLevel()
        {
            // Reloads the current scene by name directly, skipping both the Loading scene and
            // SceneToLoad.
            Application.LoadLevel(Application.loadedLevelName);
        }

		public Player GetPlayer(GameConsts.Enums.PlayerType pType)
		{
			// Returns the cached component when there is one. Unity's null check counts a
			// destroyed one as missing, so after a scene change the tag search runs again.
			if(pType == GameConsts.Enums.PlayerType.Player1 && _player1 != null)
			{
				return _player1;
			}
			else if(pType == GameConsts.Enums.PlayerType.Player2 && _player2 != null)
			{
				return _player2;
			}

			// GetPlayerGO has no case for AIFighter or NONE, so those types always reach the error
			// below and return null.
			GameObject playerGO = GetPlayerGO(pType);

			if(playerGO == null)
			{
				Debug.LogError("Colud not find player type : " + pType);
				return null;
			}

			Player player = playerGO.GetComponent< Player >();

			// Only a found component is cached, so an object with the tag but no Player component
			// is searched for again on the next call.
			if(pType == GameConsts.Enums.PlayerType.Player1 && player)
			{
				_player1 = player;
			}
			else if(pType == GameConsts.Enums.PlayerType.Player2 && player)
			{
				_player2 = player;
			}

			return player;
		}

		public GameObject GetPlayerGO(GameConsts.Enums.PlayerType pType)
		{
			GameObject go = null;

			switch(pType)
			{
			case GameConsts.Enums.PlayerType.Player1:
				// These literals equal GameConsts.Tags.player1 and player2.
				go = GameObject.FindGameObjectWithTag("Player1");
				break;

			case GameConsts.Enums.PlayerType.Player2:
				go = GameObject.FindGameObjectWithTag("Player2");
				break;
			}

			return go;
		}

		public GameConsts.Enums.Scenes GetCurrentScene()
		{
			string sceneName = Application.loadedLevelName;

			// The literals match GameConsts.SceneStrings, and any other name, "R2F_ring" included,
			// maps to NONE.
			switch(sceneName)
			{
			case "MainMenu":
				return GameConsts.Enums.Scenes.MainMenu;
			case "Loading":
				return GameConsts.Enums.Scenes.Loading;
			case "Basketball":
				return GameConsts.Enums.Scenes.BasketBall;
			case "BoxingRing":
				return GameConsts.Enums.Scenes.BoxingRing;
			case "Dockyard":
				return GameConsts.Enums.Scenes.Dockyard;
			default:
				return GameConsts.Enums.Scenes.NONE;
			}
		}

		public void AddCoins(int count)
		{
            // PlayerPrefs reads a missing int key as 0, so the first award starts from zero.
            int existingCoins = SaveManager.GetInt(GameConsts.Prefs.totalCoins);
            existingCoins += count;

			// Refreshes whichever of the two coin displays exists before saving. A negative count
			// lowers the total.
			if(MainMenu.Instance)
			{
                MainMenu.Instance.SetCoinsText(existingCoins);
			}

			if (GameOverScreen.Instance)
			{
                GameOverScreen.Instance.SetCoinsText(existingCoins);
			}

            SaveManager.SetInt(GameConsts.Prefs.totalCoins, existingCoins);
		}

		public int GetAvailableCoins()
		{
            return SaveManager.GetInt(GameConsts.Prefs.totalCoins);
		}

        public int GetPowerUpCount(GameConsts.Enums.PowerupFlags powerUpName)
        {
            // For example, with "2_0_1_5" saved, DamageBooster reads segment 1 and returns 0. The
            // saved text must have a numeric segment at the chosen index, or the indexing or
            // int.Parse throws.
            string savedCounts = SaveManager.GetString(GameConsts.Prefs.powerUpCount);
            string[] powerUpCountArray = savedCounts.Split('_');
            int index = 0;
            // Values other than the four single flags, such as None or a combination, keep index 0
            // and read the HPBooster slot.
            switch (powerUpName)
            {
                case GameConsts.Enums.PowerupFlags.HPBooster:
                    index = 0;
                    break;
                case GameConsts.Enums.PowerupFlags.DamageBooster:
                    index = 1;
                    break;
                case GameConsts.Enums.PowerupFlags.SpecialAttack:
                    index = 2;
                    break;
                case GameConsts.Enums.PowerupFlags.DoubleXP:
                    index = 3;
                    break;
            }
            return int.Parse(powerUpCountArray[index]);
        }

        public void SetPowerUpCount(GameConsts.Enums.PowerupFlags powerUpName, int powerUpCount)
        {
            string savedCounts = SaveManager.GetString(GameConsts.Prefs.powerUpCount);
            string[] powerUpPreCountArray = savedCounts.Split('_');
            string newCounts = null;
            int index = 0;
            switch (powerUpName)
            {
                case GameConsts.Enums.PowerupFlags.HPBooster:
                    index = 0;
                    break;
                case GameConsts.Enums.PowerupFlags.DamageBooster:
                    index = 1;
                    break;
                case GameConsts.Enums.PowerupFlags.SpecialAttack:
                    index = 2;
                    break;
                case GameConsts.Enums.PowerupFlags.DoubleXP:
                    index = 3;
                    break;
            }
            // Adds to the stored count instead of replacing it: "2_0_1_5" with DamageBooster and 3
            // becomes "2_3_1_5", and a negative count subtracts.
            int value = int.Parse(powerUpPreCountArray[index]);
            value += powerUpCount;
            powerUpPreCountArray[index] = value.ToString();
            // Rejoins every segment that was read with '_' between them. newCounts starts null,
            // and string concatenation treats null as empty, so the first segment gets no leading
            // separator.
            for (int i = 0; i < powerUpPreCountArray.Length; i++)
            {
                if (i == 0)
                    newCounts += powerUpPreCountArray[i];
                else newCounts = newCounts + "_" + powerUpPreCountArray[i];
            }
            SaveManager.SetString(GameConsts.Prefs.powerUpCount, newCounts);
            Debug.Log("POwerup" + newCounts);
        }

		public bool HasEnoughCoins(int count)
		{
            int availableCoins = SaveManager.GetInt(GameConsts.Prefs.totalCoins);
            // An equal amount is enough: 250 saved coins pass a check for 250.
            return availableCoins >= count;
		}

		public void SetPlayer1Model(GameConsts.Enums.Players player)
		{
			this.player1 = player;
		}

		public void SetPlayer2Model(GameConsts.Enums.Players player)
		{
			this.player2 = player;
		}

		public bool IsPowerUpEnabled(GameConsts.Enums.PowerupFlags powerUp)
		{
			// True only when every bit of powerUp is set. With HPBooster | DoubleXP (9) active,
			// DoubleXP gives 9 & 8 = 8 and passes, while DamageBooster gives 9 & 2 = 0 and fails.
			// None (0) always passes.
			if((int)powerUp == ((int)activePowerups & (int)powerUp))
			{
				return true;
			}

			return false;
		}

		public void EnablePowerUp(GameConsts.Enums.PowerupFlags powerUp)
		{
			if(!IsPowerUpEnabled(powerUp))
			{
				activePowerups |= powerUp;
			}
		}

		public void DisablePowerUp(GameConsts.Enums.PowerupFlags powerUp)
		{
			if(IsPowerUpEnabled(powerUp))
			{
				// AND with the complement clears only powerUp's bits and leaves the other active
				// power-ups set.
				activePowerups &= ~powerUp;
			}
		}

		public void DisableAllPowerups()
		{
			activePowerups = GameConsts.Enums.PowerupFlags.None;
		}

		public void InitializeTournamentLocations()
		{
			// Asks for three locations; must run before StartTournamentMatch.
			tournamentLocations = SingleTon<LocationManager>.Instance.GetTournamentLocations(3);
		}

		public void StartTournamentMatch()
		{
			// After FinishedTournament the list is empty, so InitializeTournamentLocations has to
			// run again before the next call.
			SceneToLoad = tournamentLocations[deathMatchCurrentIndex];
			SetTournamentState(GameConsts.Enums.TournamentState.InProgress);
			LoadLevel();
		}

		public void FinishedTournament()
		{
			// Resets the fixture, the locations and the index, but leaves TournamentState as it
			// is, so that must be set through SetTournamentState.
			if(deathMatchFixture.Count > 0)
			{
				deathMatchFixture.Clear();
			}

			if(tournamentLocations != null)
			{
				tournamentLocations.Clear();
			}

			deathMatchCurrentIndex = 0;
		}

        public bool IsSpecialMoveInfoDisplayed(string name)
        {
            //Initial check
            if (!SaveManager.HasKey("SpecialMoveInfo"))
            {
                // The saved value holds two 0/1 flags, "meter_button". The first call creates
                // "0_0" and reports the hint as not shown.
                SaveManager.SetString("SpecialMoveInfo", "0_0");
                return false;
            }

            string[] keys = SaveManager.GetString("SpecialMoveInfo").Split('_');

            if (keys.Length <= 0)
                return false;

            // "Meter" is checked first, so a name holding both words uses slot 0, and a name
            // holding neither returns false.
            if (name.Contains("Meter"))
            {
                // "1" converts to true and "0" to false.
                return Convert.ToBoolean(Convert.ToInt32(keys[0]));
            }
            else if (name.Contains("Button"))
            {
                return Convert.ToBoolean(Convert.ToInt32(keys[1]));
            }
            return false;
        }

        public void SetSpecialMoveInfo(string name, bool val)
        {
            string[] keys = SaveManager.GetString("SpecialMoveInfo").Split('_');
            if (keys.Length <= 0)
            {
                SaveManager.SetString("SpecialMoveInfo", "0_0");
                keys = SaveManager.GetString("SpecialMoveInfo").Split('_');
            }
            if (name.Contains("Meter"))
            {
                // The same name matching as in IsSpecialMoveInfoDisplayed picks the slot, and a
                // name matching neither word changes no flag.
                keys[0] = Convert.ToInt32(val).ToString();
            }
            else if (name.Contains("Button"))
            {
                keys[1] = Convert.ToInt32(val).ToString();
            }

            // Only the first two segments are written back, in the same "meter_button" form.
            string concatenatedResult = keys[0] + "_" + keys[1];
            SaveManager.SetString("SpecialMoveInfo", concatenatedResult);
        }

            
		#endregion		
        #region ANALYTICS

        public void PageNavigation(string btnName, string from, string to)
		{
			// The params list alternates names and values; here there are three pairs.
			LogAnalytic("page_nav",
                "btn_name", btnName,
                "from", from,
                "to", to);
		}

        public void ViewPage(string page)
        {
            LogAnalytic("page_view",
                "page", page);
		}

		public void LogUpgradeItem(string a_itemName, int a_newLevel)
		{
			LogAnalytic("upgrade_item",
                "item_name", a_itemName,
                "level_achieved", a_newLevel.ToString());
		}

		public void LogTryBuy(string a_itemName)
		{
			LogAnalytic("buy_item", "name", a_itemName);
		}

		public void LogBuySuccess(string a_itemName)
		{
			LogAnalytic("buy_item_success", "name", a_itemName);
		}

        public void LogAnalytic(string logevent)
        {
            // This overload and the ones below pass their arguments unchanged to the instance
            // returned by GetInstance().
            MeldeLia.PrivadorAnalytics.GetInstance().LogEvent(logevent);
        }

        public void LogAnalytic(string logevent, params string[] param)
        {
            MeldeLia.PrivadorAnalytics.GetInstance().LogEvent(logevent, param);
        }

        public void BeginLogEvent(string eventName)
        {
            MeldeLia.PrivadorAnalytics.GetInstance().BeginLogEvent(eventName);
        }

        public void BeginLogEvent(string eventName, params string[] param)
        {
            MeldeLia.PrivadorAnalytics.GetInstance().BeginLogEvent(eventName, param);
        }

        public void EndLogEvent(string eventName)
        {
            MeldeLia.PrivadorAnalytics.GetInstance().EndLogEvent(eventName);
        }

        public void EndLogEvent(string eventName, params string[] param)
        {
            MeldeLia.PrivadorAnalytics.GetInstance().EndLogEvent(eventName, param);
        }

        #endregion
    }
}
