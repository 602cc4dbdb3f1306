/*
 * Runs a death-match tournament of three rounds against randomly picked opponents. Progress lives
 * in GameManager's fixture dictionary and round index, so a later Start can resume from them.
 * Start builds or restores the fixture, Update pushes it to the fixture UI once, and
 * StartTournament launches the current round's fight. FinishedTournamentFight records the result
 * and either ends the tournament or marks the next opponent active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Privador;
using static Privador.GameConsts;
using static Privador.GameConsts.Enums;

public class TournamentManager : SingleTon<TournamentManager>
{
	/// <summary>
	/// Opponent order; the entry at _tournamentRoundIndex is the current round's opponent.
	/// </summary>
	public List<Players> _deathMatchOpponents;
	private int _tournamentRoundIndex;
	private bool _isTournamentFixureDisplayed;

	/// <summary>
	/// Stores player list and player state after each round, used for UI purpose...
	/// </summary>
	public Dictionary<Players, DMPlayerUI.PlayerState> deathMatchFixure = new Dictionary<Players, DMPlayerUI.PlayerState>();

	private void Start()
	{
		//Get a random list of players
		_deathMatchOpponents = PlayersList.Instance.GetRandomPlayers(4, GameManager.Instance.player1);

		// An empty fixture means a fresh tournament, so the first opponent starts Active and the
		// rest InActive. Otherwise the saved round index and fixture keys replace the random list
		// drawn above.
		if (GameManager.Instance.deathMatchFixture.Count == 0)
		{
			for (int i = 0; i < _deathMatchOpponents.Count; i++)
			{
				GameManager.Instance.deathMatchFixture.Add(_deathMatchOpponents[i], (i == 0) ? DMPlayerUI.PlayerState.Active : DMPlayerUI.PlayerState.InActive);
			}
		}
		else
		{
			_tournamentRoundIndex = GameManager.Instance.deathMatchCurrentIndex;
			_deathMatchOpponents = new List<Players>(GameManager.Instance.deathMatchFixture.Keys);
		}
	}

	private void Update()
	{
		// Waits until the fixture UI exists, then fills it only once.
		if (TournamentFixureUI.Instance != null && !_isTournamentFixureDisplayed)
		{
			FillTournamentFixure();
			_isTournamentFixureDisplayed = true;
		}
	}

	public static void FillTournamentFixure()
	{
		TournamentFixureUI.Instance.UpdateDeathMatchFixure();
	}

	/// <summary>
	/// Starts Tournament!!
	/// </summary>
	public void StartTournament()
	{
		// The round index must still be within the opponent list here.
		GameManager.Instance.player2 = _deathMatchOpponents[_tournamentRoundIndex];

		LevelManager.Instance.StartGame();

		HUD.Instance.ShowTournamentFixure(false);
	}

	/// <summary>
	/// Called when Player finishes a match...
	/// </summary>
	/// <param name="winner"></param>
	public void FinishedTournamentFight(Winner winner)
	{
		if (winner != Winner.Player1)
		{
			Debug.Log("Lost TOURNAMENET");

			CameraManager.Instance.SetPlayerWonState(GameManager.Instance.GetPlayerGO(PlayerType.Player2).transform);

			HUD.Instance.ShowGameOver(GameOverState.TournamentLost);

			return;
		}

		// Drops the beaten opponent and writes player1 into slot 0 of the same list.
		_deathMatchOpponents = GetUpdatedPlayersList();

		GameManager.Instance.deathMatchFixture[GameManager.Instance.player2] = DMPlayerUI.PlayerState.Defeated;

		_tournamentRoundIndex++;

		GameManager.Instance.deathMatchCurrentIndex = _tournamentRoundIndex;

		// Wins at rounds 0, 1 and 2 raise the index to 3, and the third win ends the tournament.
		if (_tournamentRoundIndex >= 3)
		{
			QuestManager.Instance.DoneQuestEvent(QuestEventType.TournamentWin);
			HUD.Instance.ShowGameOver(GameOverState.TournamentWon);
		}
		else
		{
			// Activates the next opponent by its position in the fixture's key sequence; after the
			// first win, index 1 picks the second key.
			GameManager.Instance.deathMatchFixture[GameManager.Instance.deathMatchFixture.Keys.ToList()[_tournamentRoundIndex]] =
				DMPlayerUI.PlayerState.Active;

			CameraManager.Instance.SetPlayerWonState(GameManager.Instance.GetPlayerGO(PlayerType.Player1).transform);

			HUD.Instance.ShowGameOver(GameOverState.TournamentMatchWon);
		}
	}

	private void AutoFinishTournament()
	{
		// Simulates the remaining rounds up to 4, recording the list under each round number.
		while (_tournamentRoundIndex < 4)
		{
			_deathMatchOpponents = GetUpdatedPlayersList(false);

			_tournamentRoundIndex++;

			GameManager.Instance.tournamentFixure.Add(_tournamentRoundIndex, _deathMatchOpponents);
		}
	}

	/// <summary>
	/// isPlayerWon true if Player won false if Tournament Cleared....or the player lost...
	/// </summary>
	/// <param name="isPlayerWon"></param>
	/// <returns></returns>
	private List<Players> GetUpdatedPlayersList(bool isPlayerWon = true)
	{
		if (_deathMatchOpponents.Contains(GameManager.Instance.player2))
		{
			_deathMatchOpponents.Remove(GameManager.Instance.player2);
		}

		// This is the same list object, not a copy, so edits here also change
		// _deathMatchOpponents.
		List<Players> playerList = _deathMatchOpponents;

		if (isPlayerWon)
		{
			playerList[0] = GameManager.Instance.player1;
		}
		else
		{
			//Get a random winner if the given list does not contain the first player
			if (_deathMatchOpponents[0] == GameManager.Instance.player1)
			{
				playerList[0] = _deathMatchOpponents[1];
			}
			else
			{
				playerList[0] = GetRandomWinner(_deathMatchOpponents[0], _deathMatchOpponents[1]);
			}
		}

		return playerList;
	}

	/// <summary>
	/// Picks either player with even odds, since Random.value lies between 0 and 1.
	/// </summary>
	private Players GetRandomWinner(Players player1, Players player2)
	{
		//Return a random winner...
		if (Random.value < 0.5f)
		{
			return player1;
		}
		else
		{
			return player2;
		}
	}
}
