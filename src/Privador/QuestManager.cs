using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Privador;
using static Privador.GameConsts.Enums;

namespace Privador
{
	/// <summary>
	/// Parses, checks and manages quests..
	/// </summary>
	public class QuestManager : SingleTon<QuestManager>
	{
		/// <summary>
		/// URL FROM WHERE THE QUEST DATA WILL BE RECIEVED..
		/// </summary>
		public const string QUEST_DATA_URL = "http://content.example/Akira/brothersQuests.json?";

		//This stores the parsed quest data
		private JSONNode _questData;

		//This is the id of the current quest...
		public int currnetQuestID = -1;

		//Represents the current quest which is active at the moment
		public Quest currentQuest = new Quest();

		public bool IsQuestDataAvailable { get; private set; }

		private void Awake()
		{
			DoNotDestroyOnLoad = true;
		}

		private void Start()
		{
			StartCoroutine(InitializeQuestData());
		}


		/// <summary>
		/// Used to initialize local quest data for testing ONLY.
		/// Should not be used in final build..
		/// </summary>
		private void InitializeLocalQuestData()
		{
			TextAsset txtAsset = Resources.Load("JSONData/localQuests") as TextAsset;

			_questData = JSON.Parse(txtAsset.text);

			_questData = _questData["quests"];

			// currnetQuestID starts at -1, so unless it is set to a valid index before this runs,
			// the quest data is marked unavailable.
			if (currnetQuestID < 0 || currnetQuestID >= _questData.Count || _questData.Count == 0)
			{
				IsQuestDataAvailable = false;
				return;
			}

			IsQuestDataAvailable = true;

			InitializeCurrentQuest();
		}

		/// <summary>
		/// Loads the data from the HOST about the quests present and parses it to a list...
		/// </summary>
		/// <returns></returns>
		private IEnumerator InitializeQuestData()
		{
			WWW www = new WWW(QUEST_DATA_URL);

			yield return www;



			// Any failed or empty response leaves IsQuestDataAvailable false and currentQuest at
			// its defaults.
			if (!www.isDone || !string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))
			{
				Debug.Log("There is no quest data Available...");
				IsQuestDataAvailable = false;
				yield break;
			}

			_questData = JSON.Parse(www.text);

			// Only the "quests" array is kept, and the current quest is chosen by its index in
			// that array, not by its QuestID.
			_questData = _questData["quests"];

			if (currnetQuestID < 0 || currnetQuestID >= _questData.Count || _questData.Count == 0)
			{
				IsQuestDataAvailable = false;
				yield break;
			}

			IsQuestDataAvailable = true;

			InitializeCurrentQuest();
		}

		/// <summary>
		/// Called when a event is done by the player...
		/// </summary>
		/// <param name="eventType"></param>
		public void DoneQuestEvent(QuestEventType eventType)
		{
			// Events of another type, or any that arrive after the quest is finished, are ignored,
			// so the reward is paid at most once; with eventCount 0 the quest counts as finished
			// from the start and never pays.
			if (eventType != currentQuest.eventType || currentQuest.IsQuestFinished())
			{
				return;
			}

			// Both the scene and the characters must match for the event to count.
			QuestEventSuccess(true, true);

			// Checked again after the increment, so the reward goes with the event that reaches
			// eventCount.
			if (currentQuest.IsQuestFinished())
			{
				GameManager.Instance.AddCoins(currentQuest.rewardAmount);
				QuestCompleteUI.Instace.ShowQuestComplete(3f, GetCurrentQuestDescription());
			}
		}

		/// <summary>
		/// Gets the Current quest detail....
		/// This is used Just before the quest is started....
		/// </summary>
		/// <returns></returns>
		public string GetCurrentQuestDescription()
		{
			// Fields are read with ToString(), which keeps the JSON quotes, so the quotes are
			// stripped here.
			currentQuest.description = currentQuest.description.Replace("\"", string.Empty);
			return currentQuest.description;
		}

		/// <summary>
		/// Initializes current quest from the data collected from the network
		/// </summary>
		private void InitializeCurrentQuest()
		{
			JSONNode currentData = _questData[currnetQuestID];

			currentQuest.questID = currentData["QuestID"].AsInt;
			currentQuest.SetLocationToLoad(currentData["Arena"].AsInt);
			// ToString() gives the quoted JSON text, which is why Quest matches these values with
			// Contains instead of equality.
			currentQuest.SetPlayers(currentData["PlayerChar"].ToString(), currentData["OpponentChar"].ToString());
			currentQuest.SetEventType(currentData["EventType"].ToString());
			currentQuest.eventDetail = currentData["EventDetail"].ToString();
			currentQuest.eventCount = currentData["EventCount"].AsInt;
			currentQuest.description = currentData["Description"].ToString();
			currentQuest.rewardAmount = currentData["rewardCoins"].AsInt;
		}

		/// <summary>
		/// Used to check if scene type is valid or nor!!
		/// </summary>
		/// <returns></returns>
		private bool IsValidLocation()
		{
			// NONE as the quest location accepts any scene.
			if (currentQuest.questLocation != Scenes.NONE && currentQuest.questLocation != GameManager.Instance.GetCurrentScene())
			{
				Debug.Log("Location In correct...");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Used to check players..
		/// </summary>
		/// <returns></returns>
		private bool IsValidPlayers()
		{
			// None on either side accepts any character; the quest player is compared with player1
			// and the opponent with player2.
			if (currentQuest.player != Players.None && currentQuest.player != GameManager.Instance.player1)
			{
				Debug.Log("Player 1 is in correct....");
				return false;
			}
			else if (currentQuest.opponent != Players.None && currentQuest.opponent != GameManager.Instance.player2)
			{
				Debug.Log("Player 2 is in correct....");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks the location and player requirements and checks for a success if either player or location is right...
		/// </summary>
		/// <param name="checkLocation">If true checks for location req</param>
		/// <param name="checkPlayers">if true checks for player req</param>
		private void QuestEventSuccess(bool? checkLocation = null, bool? checkPlayers = null)
		{
			// A null or false argument skips that check, and only true runs it.
			if (checkLocation == true)
			{
				if (!IsValidLocation())
				{
					return;
				}
			}
			if (checkPlayers == true)
			{
				if (!IsValidPlayers())
				{
					return;
				}
			}

			currentQuest.EventSuccess();
		}
	}
}
