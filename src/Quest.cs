using System;
using UnityEngine;
using Privador;
using static Privador.GameConsts.Enums;

/// <summary>
/// This class holds the data recieved from the server to represent a given quest..
/// </summary>
[System.Serializable]
public class Quest
{
	#region DECLARATIONS
	
	//Id of the quest..
	public int questID = -1;
	public GameConsts.Enums.Players player = GameConsts.Enums.Players.None;
	public GameConsts.Enums.Players opponent = GameConsts.Enums.Players.None;
	public GameConsts.Enums.Scenes questLocation = GameConsts.Enums.Scenes.NONE;

	//Details of the quest....
	public GameConsts.Enums.QuestEventType eventType;
	public string eventDetail = string.Empty;
	public int eventCount = -1;
	private int _eventSuccessCount;
	public string description = string.Empty;
	public int rewardAmount = -1;
	#endregion

	/// <summary>
	/// This method sets the location required to do this event..
	/// </summary>
	/// <param name="id"></param>
	public void SetLocationToLoad(int id)
	{
		// Arena ids -1 to 2 map to scenes; any other id leaves questLocation as it was.
		switch (id)
		{
			case -1:
				questLocation = Scenes.NONE;
				break;
			case 0:
				questLocation = Scenes.BasketBall;
				break;
			case 1:
				questLocation = Scenes.BoxingRing;
				break;
			case 2:
				questLocation = Scenes.Dockyard;
				break;
			default :
				break;
		}
	}

	/// <summary>
	/// This method sets the players recieved as strings to the Character that is required to do this quest..
	/// Here the Wrong Player is passed incase we want that player...
	/// </summary>
	/// <param name="playerName"></param>
	/// <param name="opponentName"></param>
	public void SetPlayers(string playerName, string opponentName)
	{
		SetUpPlayer(playerName, false);
		SetUpPlayer(opponentName, true);
	}

	/// <summary>
	/// If a event is done!!..
	/// </summary>
	public void EventSuccess()
	{
		_eventSuccessCount++;
	}

	/// <summary>
	/// Is the quest done.....
	/// </summary>
	/// <returns></returns>
	public bool IsQuestFinished()
	{
		// A negative eventCount means one success finishes the quest; otherwise the count must
		// reach eventCount, so with 3 the third success finishes it and with 0 it is finished at
		// once.
		if ((eventCount < 0 && _eventSuccessCount > 0) || (eventCount >= 0 && _eventSuccessCount >= eventCount))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// This method sets the event type..
	/// </summary>
	/// <param name="eventStr"></param>
	public void SetEventType(string eventStr)
	{
		// A null or empty value leaves eventType unchanged.
		if (string.IsNullOrEmpty(eventStr))
			return;

		// Tokens are found by substring in the raw value, and the first match wins; an unknown
		// value leaves eventType as it was, which on a new Quest is the enum default.
		if (eventStr.Contains("arcadeWin"))
		{
			eventType = QuestEventType.ArcadeWin;
		}
		else if (eventStr.Contains("arcadeStart"))
		{
			eventType = QuestEventType.ArcadeParticipate;
		}
		else if (eventStr.Contains("arcadeLost"))
		{
			eventType = QuestEventType.ArcadeLost;
		}
		else if (eventStr.Contains("tournamentWin"))
		{
			eventType = QuestEventType.TournamentWin;
		}
		else if (eventStr.Contains("tournamentStart"))
		{
			eventType = QuestEventType.TournamentParticipate;
		}
		else if (eventStr.Contains("tournamentLost"))
		{
			eventType = QuestEventType.TournamentLost;
		}
		else if (eventStr.Contains("lightAttackCombo"))
		{
			eventType = QuestEventType.LightAttackCombo;
		}
		else if (eventStr.Contains("heavyAttackCombo"))
		{
			eventType = QuestEventType.HeavyAttackCombo;
		}
		else if (eventStr.Contains("purchaseItem"))
		{
			eventType = QuestEventType.PurchaseItem;
		}
		else if (eventStr.Contains("finisherMove"))
		{
			eventType = QuestEventType.PerformFinisherMove;
		}
		else if (eventStr.Contains("rageMove"))
		{
			eventType = QuestEventType.PerformSpecialMove;
		}
		else
		{
			Debug.LogError("Event type is not recognized....");
		}
	}

	/// <summary>
	/// Parses the string to get the type of player.. Either its the player character or the opponent character...
	/// </summary>
	/// <param name="playerName">Player Name</param>
	/// <param name="isOpponent">True if its a opponent...</param>
	private void SetUpPlayer(string playerName, bool isOpponent)
	{
		GameConsts.Enums.Players playerTypeToAssign = GameConsts.Enums.Players.None;

		// An empty or unmatched name gives None, which QuestManager treats as accepting any
		// character.
		if (string.IsNullOrEmpty(playerName))
		{
			playerTypeToAssign = GameConsts.Enums.Players.None;
		}
		else if (playerName.Contains("Akira"))
		{
			playerTypeToAssign = GameConsts.Enums.Players.Akira;
		}
		else if (playerName.Contains("Monty"))
		{
			playerTypeToAssign = GameConsts.Enums.Players.Johny;
		}
		else if (playerName.Contains("Rana"))
		{
			playerTypeToAssign = GameConsts.Enums.Players.Ismail;
		}
		else if (playerName.Contains("Ronnie"))
		{
			playerTypeToAssign = GameConsts.Enums.Players.Ghodpade;
		}
		else if (playerName.Contains("Hammer"))
		{
			playerTypeToAssign = GameConsts.Enums.Players.Ganpat;
		}

		if (isOpponent)
		{
			opponent = playerTypeToAssign;
		}
		else
		{
			player = playerTypeToAssign;
		}
	}
}
