/*
 * Groups the game's shared constants as nested classes: tuning numbers for prices, fighter
 * placement, boosts, XP and coin rewards; model paths; saved-preference keys; scene names and
 * object tags; the enums used by gameplay, UI and progression; server links, purchase identifiers
 * and plugin settings. Other code reads them as GameConsts.Group.Name, so a value changed here
 * changes every reader at once. Renaming a saved key or a scene string breaks any lookup still
 * made with the old text.
 */
using System;

using UnityEngine;

namespace Privador
{
	public class GameConsts
	{
		#region Constants

		public class Consts
		{
			public const int item1Price = 100;

            /// <summary>
            /// Local positions of the two fighters' bases, with player 1 left of the origin on X
            /// and player 2 right of it, both at the same height.
            /// </summary>
            public static Vector3 player1BaseLocalPos = new Vector3(-1 , 0.15f, 0);
            public static Vector3 player2BaseLocalPos = new Vector3(0.83f , 0.15f, 0);


            /// <summary>
            /// A 90 degree turn about Y points player 1's forward axis along +X and 270 degrees
            /// points player 2's along -X, so with the positions above the two face each other.
            /// </summary>
            public static Quaternion player1BaseLocalRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            public static Quaternion player2BaseLocalRotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));

			/// <summary>
			/// Boosts are fractions rather than whole percent numbers: 0.25 means one quarter.
			/// </summary>
			public const float healthBoostPercent = 0.25f;
			public const float damageBoostPercent = 0.25f;

            public const int healthXP = 20;
            public const int attackXP = 10;
            public const int specialXP = 50;

			public const int xpMultiplier = 2;

            /// <summary>
            /// Coin amounts for an arcade win, for each tournament match won and for winning a
            /// whole tournament.
            /// </summary>
            public const int arcadeWinReward = 100;
            public const int tournamentMatchWinRewatd = 250;
            public const int tournamentWinReward = 750;

            /// <summary>
            /// Holds the same text as Links.CONFIG_URL; the two are separate constants, so editing
            /// one leaves the other unchanged.
            /// </summary>
            public const string CONFIG_URL = "http://studio.example/Akira/config.json";
        }
	#endregion

    #region PLAYER MODEL PATH

        /// <summary>
        /// One model path for each non-None member of Enums.Players.
        /// </summary>
        public class PlayerModelPath
		{
			public const string akira 		= "Players/Akira";
			public const string johny	 	= "Players/Johny";
			public const string ismail		= "Players/Ismail";
			public const string ganpat		= "Players/Ganpat";
			public const string Ghodpade	= "Players/Ghodpade";
		}
		#endregion

		#region PREFS

		/// <summary>
		/// Keys under which values are saved through SaveManager. The stored text counts, not the
		/// field name: ismailAbilities saves under "IsMailAbilities" and deathMatchesPlayed under
		/// "TournamentPlayed". Changing any text here leaves data saved under the old key
		/// unreachable.
		/// </summary>
		public class Prefs
		{
			public const string muteMusic 		= "MuteMusic";
			public const string muteSFX			= "MuteSFX";
			/// <summary>
			/// Read and written as an int by GameManager.AddCoins, GetAvailableCoins and
			/// HasEnoughCoins.
			/// </summary>
			public const string totalCoins		= "TotalCoins";
			public const string akiraAbilities 	= "AkiraAbilities";
			public const string johnyAbilities	= "JohnyAbilities";
			public const string ismailAbilities	= "IsMailAbilities";
			public const string ganpatAbilities	= "GanpatAbilities";
			public const string ghodpadeAbilities	= "GhodpadeAbilities";
			public const string unlockedCharacters	= "UnlockedCharacters";
			public const string unlockedLevels		= "UnlockedLevels";
			/// <summary>
			/// Holds all power-up counts as one underscore-joined string. Slots 0 to 3 are
			/// HPBooster, DamageBooster, SpecialAttack and DoubleXP, as parsed by
			/// GameManager.GetPowerUpCount and SetPowerUpCount.
			/// </summary>
			public const string powerUpCount	= "PowerUpCount";
			public const string powerUp1	= "PowerUp1";
			public const string arcadeplayed = "ArcadePlayed";
			public const string arcadeWon = "ArcadeWon";
			public const string contestArcaddeWins = "ContestArcadeWins";
			public const string contestMonth = "ContestMonth";
			public const string deathMatchesPlayed = "TournamentPlayed";
			public const string tournamentWon = "TournamentWon";
            public const string contestInfoShown = "ContestInfoShown";
            public const string contestWinnerShown = "ContestWinnerShown";
        }
		#endregion

		#region SCENE STRINGS
		
		/// <summary>
		/// Scene names used for loading. LevelLoadManager maps enum values to these, while
		/// GameManager.GetCurrentScene compares against its own literal copies of the same text, so
		/// a rename must be made in both places.
		/// </summary>
		public class SceneStrings
		{
			public const string mainMenu 		= "MainMenu";
			public const string loading			= "Loading";

			public const string basketBall		= "Basketball";
			public const string boxingRing		= "BoxingRing";
			public const string dockYard		= "Dockyard";
			public const string ring			= "R2F_ring";
		}
		#endregion;

		#region TAGS
		
		/// <summary>
		/// Object tags. GameManager.GetPlayerGO searches with the literals "Player1" and "Player2",
		/// which equal the first two values.
		/// </summary>
		public class Tags
		{
			public const string player1 	= "Player1";
			public const string player2 	= "Player2";
			public const string aiFighter 	= "AIFighter";
		}
		#endregion

		#region ENUMERATORS

		public class Enums
		{
			public enum GameOverState
			{
				None,
				ArcadeWon,
				ArcadeMatchLost,
				ArcadeDraw,
				TournamentMatchWon,
				TournamentLost,
				TournamentWon
			}

			/// <summary>
			/// MAX follows the real modes, so its int value 2 equals the number of modes.
			/// </summary>
			public enum GameType
			{
				Arcade,
				Tournament,
				MAX
			}

			public enum TournamentState
			{
				None,
				InProgress,
				Won,
				Lost
			}

			/// <summary>
			/// Declaration order matters because GameManager.GetNextLevel adds one to the int
			/// value: BasketBall (0) leads to BoxingRing (1), then Dockyard (2), and Dockyard's
			/// successor is MainMenu (3). Playable levels must stay ahead of Loading and NONE,
			/// since LoadNextLevel keeps only a result below Loading.
			/// </summary>
			public enum Scenes
			{
				BasketBall,
				BoxingRing,
				Dockyard,
				MainMenu,
				Loading,
				NONE
			}

			public enum PlayerStates
			{
				NONE,
				Intro,
				Idle,
				Walk,
				Dash,
				Atatck,
				Block,

				SpecialMove,
				SpecialMoveReceive,
				SpecialMoveWait,

				FinisherMove,
				FinisherMoveReceive
			}

			public enum CameraStates
			{
				None,
				Idle,
				LocationIntro,
				Player1Intro,
				Player2Intro,
				Fighting,
				SpecialMoveCam,
				FitalityMoveCam,
				PlayerWon
			}

			/// <summary>
			/// Each action is a single bit, so several fit in one value: PerformLightAttack |
			/// PerformBlock is 1 + 64 = 65. A bitwise AND tests for one action.
			/// </summary>
			[Flags]
			public enum CombatActions
			{
				Nothing 						= 0,
				PerformLightAttack      		= 1 << 0,
				PerformHeavyAttack      		= 1 << 1,
				Perform2LightHits       		= 1 << 2,
				Perform2HeavyHits      			= 1 << 3,
				Perform3LightHits       		= 1 << 4,
				Perform3HeavyHits       		= 1 << 5,
				PerformBlock            		= 1 << 6,
				PerformSpecialAttack    		= 1 << 7,
				PerformFinisherMove     		= 1 << 8
			}

			public enum RoundStatus
			{
				None,
				InProgress,
				Finished
			}

			public enum Winner
			{
				NONE,
				Player1,
				Player2,
				Draw
			}

			/// <summary>
			/// Max follows the three areas and equals 3.
			/// </summary>
			public enum HitArea
			{
				Upper,
				Middle,
				Lower,
				Max
			}

			/// <summary>
			/// The values act as signs: left is -1, center 0 and right 1, with Max set to 2, just
			/// past that range.
			/// </summary>
			public enum HitDirection
			{
				FromLeft 		= -1,
				Center 			= 0,
				FromRight 		= 1,
				Max 			= 2
			}

			/// <summary>
			/// None is 0, the default of an unset field, and the five fighters take 1 to 5 in
			/// order.
			/// </summary>
			public enum Players
			{
				None				= 0,

				Akira,
				Johny,
				Ismail,
				Ganpat,
				Ghodpade
			}

			public enum Difficulty
			{
				Standard			= 0,
				Impossible,
				Insane
			}

			public enum AIBehaviourType
			{
				Normal				= 0,
				Defensive,
				Aggresive
			}

			/// <summary>
			/// Single bits combined in GameManager.activePowerups; for example, HPBooster |
			/// DoubleXP is 0x0009. GameManager keeps the same order, 0 to 3, for the slots of the
			/// saved power-up count string.
			/// </summary>
			[Flags]
			public enum PowerupFlags
			{
				None				= 0x0000,
				HPBooster			= 0x0001,
				DamageBooster		= 0x0002,
				SpecialAttack		= 0x0004,
				DoubleXP			= 0x0008
			}

            /// <summary>
            /// Numbering starts at 1, so 0 names no move; SpecialAttackID below follows the same
            /// rule for its eight values.
            /// </summary>
            public enum SpecialMoveID : int
            {
                FinisherMove1                  = 1,
                FinisherMove2                  = 2,
                FinisherMove3                  = 3,
                FinisherMove4                  = 4,
                FinisherMove5                  = 5,
                FinisherMove6                  = 6,
                FinisherMove7                  = 7,
                FinisherMove8                  = 8,
                FinisherMove9                  = 9,
                FinisherMove10                  = 10,
                FinisherMove11                  = 11,
                FinisherMove12                  = 12,
                FinisherMove13                  = 13,
                FinisherMove14                  = 14,
                FinisherMove15                  = 15,
                FinisherMove16                  = 16
            }

			public enum PlayerType
			{
				NONE,
				Player1,
				Player2,
				AIFighter
			}

			public enum PlayerAttackParts
			{
				None,
				Head,
				RightElbow,
				RightWrist,
				LeftElbow,
				LeftWrist,
				RightKnee,
				RightFoot,
				LeftKnee,
				LeftFoot
			}

			public enum AttackType
			{
				LA1,
				LA2,
				LA3,
				HA1,
				HA2,
				HA3
			}

			public enum BodyPart
			{
				None,
				Head,
				Chest,
				RightLeg,
				LeftLeg
			}

			/// <summary>
			/// Max follows the eight sets and equals 8.
			/// </summary>
			public enum PlayerCombatAnimSets
			{
				Set_1,
				Set_2,
				Set_3,
				Set_4,
				Set_5,
				Set_6,
				Set_7,
				Set_8,
				Max
			}

			public enum PlayerAbilities
			{
				None,
				Attack,
				Health,
				Special
			}

			public enum PlayerInputData
			{
				None,
				MoveLeft,
				MoveRight,
				LightAttack,
				HeavyAttack,
				Block,
				BlockCancelled
			}

			public enum QuestEventType
			{
				None,
				ArcadeWin,
				ArcadeParticipate,
				ArcadeLost,
				TournamentWin,
				TournamentParticipate,
				TournamentLost,
				LightAttackCombo,
				HeavyAttackCombo,
				PurchaseItem,
				PerformFinisherMove,
                PerformSpecialMove
			}

            /// <summary>
            /// Explicit values keep each swipe's number fixed even if members are reordered.
            /// </summary>
            public enum SwipeStates : int
            {
                NONE = 0,
                Swipe_Up = 1,
                Swipe_Down = 2,
                Swipe_Right = 3,
                Swipe_Left = 4

            }

            public enum SpecialAttackID : int
            {
                SpecialMove1 = 1,
                SpecialMove2 = 2,
                SpecialMove3 = 3,
                SpecialMove4 = 4,
                SpecialMove5 = 5,
                SpecialMove6 = 6,
                SpecialMove7 = 7,
                SpecialMove8 = 8

            }

            /// <summary>
            /// Type of GameManager.displayVersionType.
            /// </summary>
            public enum ForceUpdateType : int
            {
                NONE = 0,
                INFO = 1,
                FORCE = 2
            }
        }
		#endregion

        #region LINKS

        /// <summary>
        /// Server addresses. QUEST_DATA_URL and DAILY_REWARDS_LINK end with '?', so query
        /// parameters can be appended to them directly.
        /// </summary>
        public class Links
        {
            public const string BaseUrl = "http://studio.example/Akira/";

            public const string CONFIG_URL = "http://studio.example/Akira/config.json";

			public const string contestDataURL = "http://studio.example/Akira/Contest/contestDetails.php";

			public const string QUEST_DATA_URL = "http://studio.example/Akira/brothersQuests.json?"; 

			public const string dockyardURL = "http://studio.example/Akira/warehouse.unity3d";

			public const string boxingRingURL = "http://studio.example/Akira/boxingzone.unity3d";

			public const string DAILY_REWARDS_LINK = "http://studio.example/Akira/getPlayerLoginInterval.php?";

			public const string TwitterURL = "http://studio.example/Akira/rdr.php?s=twitter";
        }

        #endregion
		#region IAP

		/// <summary>
		/// Identifiers for four purchasable packs.
		/// </summary>
		public class IAP
		{
			public const string Pack_1 = "com.privador.akira.pack1";
			public const string Pack_2 = "com.privador.akira.pack2";
			public const string Pack_3 = "com.privador.akira.pack3";
			public const string Pack_4 = "com.privador.akira.pack4";
		}
		#endregion

		#region PLUGIN ID
		/// <summary>
		/// Settings for the ad, push, analytics and sharing plugins, grouped by service and by
		/// platform.
		/// </summary>
		public class PluginID
		{
			public class AdMob
			{
				public const string AndroidBanner = "YOUR_ADMOB_ANDROID_BANNER_ID";
				public const string AndroidInterstitial = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";
				
				public const string iOSBanner = "YOUR_ADMOB_IOS_BANNER_ID";
				public const string iOSInterstitial = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";
			}

			public class UnityAds
			{
				public const string Android = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
				public const string iOS = "YOUR_UNITY_ADS_IOS_GAME_ID";
			}

			public class PushNotification
			{
				public const string AppId = "YOUR_PUSH_APP_ID";
				public const string ProjectNumber = "YOUR_PUSH_PROJECT_NUMBER";
			}

			public class Analytics
			{
				public class Api
				{
					public const string AndroidApiKey = "YOUR_ANALYTICS_ANDROID_API_KEY";
				}

				/// <summary>
				/// Page names sent with analytics events, all in lowercase with underscores.
				/// </summary>
				public class Page
				{
					public const string MainMenu = "main_menu";
					/// <summary>
					/// These two are static fields rather than const, so they can be reassigned at
					/// runtime and cannot serve as case labels or attribute arguments.
					/// </summary>
					public static string EveryplayRecord = "everyplay_record";
					public static string EveryplayStopRecord = "everyplay_stop_record";
					public const string Setting = "settings";
					public const string Leaderboard = "leaderboard";
					public const string Upgrade = "upgrade";
					public const string Store = "store";
					public const string credits = "credits";
					public const string Pause = "pause";
					public const string Exitpopup = "exit_popup";
					public const string GameFinish = "game_finish";
					public const string GameOver = "game_over";
					public const string LevelSelection = "level_selection";
					public const string GoogleLogOut = "google_logout";
					public const string Gameplay = "gameplay";
					public const string EveryplayShare = "everyplay_share";
				}

				public class Event
				{
					public const string Start = "level_start";
					/// <summary>
					/// Replay is likewise static, unlike the other three event names, which are
					/// const.
					/// </summary>
					public static string Replay = "level_replay";
					public const string Quit = "level_quit";
					public const string End = "level_end";
				}
			}

			/// <summary>
			/// Link, title, text and image used for a social share post.
			/// </summary>
			public class FB
			{
				public const string link = "https://play.google.com/store/apps/details?id=com.privador.akira";
				public const string title = "Akira : The Game";
				public const string description = "I'm playing #AkiraTheGame. Join me and fight against corrupt cops and system! Download from: studio.example/Akira/rdr.php";
				public const string imageUrl = "http://studio.example/Akira/SocialPost/share.jpg";
			}
		}
		#endregion
	}
}
