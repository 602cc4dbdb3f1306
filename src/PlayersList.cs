using System.Collections.Generic;
using UnityEngine;
using Privador;

/// <summary>
/// This a list of characters and related support methods.
/// </summary>
public class PlayersList : SingleTon<PlayersList>
{
	public List<GameConsts.Enums.Players> totalPlayers = new List<GameConsts.Enums.Players>() { GameConsts.Enums.Players.Akira,GameConsts.Enums.Players.Ismail,GameConsts.Enums.Players.Ghodpade,GameConsts.Enums.Players.Ganpat,GameConsts.Enums.Players.Johny};

	/// <summary>
	/// Returns a new list in totalPlayers order, without every entry equal to player; None or a
	/// missing value gives all five.
	/// </summary>
	public List<GameConsts.Enums.Players> GetPlayersExcept(GameConsts.Enums.Players player)
	{
		List<GameConsts.Enums.Players> players = new List<GameConsts.Enums.Players>();

		foreach (GameConsts.Enums.Players p in totalPlayers)
		{
			if (p != player)
			{
				players.Add(p);
			}
		}

		return players;
	}

	/// <summary>
	/// Gets count number of players except a certain player
	/// </summary>
	/// <param name="count"></param>
	/// <param name="playerToExclude"></param>
	/// <returns></returns>
	public List<GameConsts.Enums.Players> GetRandomPlayersExcept(int count, GameConsts.Enums.Players playerToExclude)
	{
		List<GameConsts.Enums.Players> players = GetPlayersExcept(playerToExclude);

		// Shuffling this fresh copy leaves the order of totalPlayers itself untouched.
		GlobalHelper.Shuffle(players);

		// The limit is checked after exclusion, so with five players and one excluded at most four
		// can be requested.
		if (count > players.Count)
		{
			Debug.LogError("Cannot find so many items in the list try another number");

			return null;
		}

		List<GameConsts.Enums.Players> listToSend = new List<GameConsts.Enums.Players>();

		//Send count numbers of players
		for (int i = 0; i < count; i++)
		{
			listToSend.Add(players[i]);
		}

		return listToSend;
	}

	/// <summary>
	/// Gets random player given a certain number
	/// </summary>
	/// <param name="count"></param>
	/// <param name="mustIncludePlayer">[Optional] player you want to include, if not send it a random player will be returned</param>
	/// <returns></returns>
	public List<GameConsts.Enums.Players> GetRandomPlayers(int count, GameConsts.Enums.Players mustIncludePlayer = GameConsts.Enums.Players.None)
	{
		// Checked against the full list, so with mustIncludePlayer set, up to count - 1 of the
		// other four can be picked.
		if (count > totalPlayers.Count)
		{
			Debug.LogError("The number you have mentioned is greater then the total number of players hence cannot get list...");

			return null;
		}

		List<GameConsts.Enums.Players> players = new List<GameConsts.Enums.Players>();

		//Get a random collection of oppoenents....
		if (mustIncludePlayer == GameConsts.Enums.Players.None)
		{
			// This is the same list object as totalPlayers, so the shuffle reorders totalPlayers
			// itself, and later GetPlayersExcept calls follow the new order.
			List<GameConsts.Enums.Players> opponents = totalPlayers;

			GlobalHelper.Shuffle(opponents);

			for (int i = 0; i < count; i++)
			{
				players.Add(opponents[i]);
			}
		}
		else
		{
			List<GameConsts.Enums.Players> opponents = GetPlayersExcept(mustIncludePlayer);

			GlobalHelper.Shuffle(opponents);

			// Only count - 1 others are added, and mustIncludePlayer is not added to the result;
			// count 4 returns three other characters.
			for (int i = 0; i < count - 1; i++)
			{
				players.Add(opponents[i]);
			}
		}

		return players;
	}

	/// <summary>
	/// Loads a given character
	/// </summary>
	/// <param name="player">Character to load</param>
	/// <param name="playerType">If you need to load the player as player1 or player2</param>
	/// <returns></returns>
	public Player LoadPlayer(GameConsts.Enums.Players player, GameConsts.Enums.PlayerType playerType)
	{
		// Player1 gets its own base pose; every other playerType gets the player2 position and
		// rotation.
		Vector3 posToInstantiate = (playerType == GameConsts.Enums.PlayerType.Player1) ? GameConsts.Consts.player1BaseLocalPos : GameConsts.Consts.player2BaseLocalPos;
		Quaternion rotateToInstantiate = (playerType == GameConsts.Enums.PlayerType.Player1) ? GameConsts.Consts.player1BaseLocalRotation : GameConsts.Consts.player2BaseLocalRotation;

		GameObject playerToLoad = null;

		// A value with no case, such as None, leaves playerToLoad null and the method returns
		// null.
		switch (player)
		{
			case GameConsts.Enums.Players.Akira:
				playerToLoad = Instantiate(Resources.Load("Players/Akira"), posToInstantiate, rotateToInstantiate) as GameObject;
				break;
			case GameConsts.Enums.Players.Johny:
				playerToLoad = Instantiate(Resources.Load("Players/Johny"), posToInstantiate, rotateToInstantiate) as GameObject;
				break;
			case GameConsts.Enums.Players.Ismail:
				playerToLoad = Instantiate(Resources.Load("Players/Ismail"), posToInstantiate, rotateToInstantiate) as GameObject;
				break;
			case GameConsts.Enums.Players.Ganpat:
				playerToLoad = Instantiate(Resources.Load("Players/Ganpat"), posToInstantiate, rotateToInstantiate) as GameObject;
				break;
			case GameConsts.Enums.Players.Ghodpade:
				playerToLoad = Instantiate(Resources.Load("Players/Ghodpade"), posToInstantiate, rotateToInstantiate) as GameObject;
				break;
		}

		if (playerToLoad != null)
		{
			Player playerComp = playerToLoad.GetComponent<Player>();

			// playerType is assigned first so it is already in place when SetUpPlayer runs.
			playerComp.playerType = playerType;

			playerComp.SetUpPlayer();

			return playerComp;
		}
		else
		{
			return null;
		}
	}
}
