/*
 * Maps leaderboard names to platform leaderboard IDs read from a bundled JSON resource in Awake,
 * and posts scores through the GPGS instance. TrackLeaderBoard goes through that map, and
 * TrackContestLeaderboard takes an ID directly.
 */
using System.Collections.Generic;

using UnityEngine;

using SimpleJSON;
using MeldeLia;

public class LeaderboardTracker : SingleTon<LeaderboardTracker> {
	public Dictionary<string, string> leaderboards	= new Dictionary<string, string>();

	void Awake(){
		InitializeData();
	}

	void Start(){}
	void Update(){}

	void InitializeData(){
		var text = Resources.Load("JSONData/LeaderboardIds") as TextAsset;
		if (text && !string.IsNullOrEmpty(text.text)){
			var data = JSON.Parse(text.text);
			if (data.Count > 0){
				for (var i = 0; i < data.Count; i++){
					// Each entry is an array whose element 1 is the name key and element 2 the ID;
					// element 0 is not read, and Dictionary.Add throws on a repeated name.
					leaderboards.Add((string)	data[i][1], (string)	data[i][2]);
				}
			}
		}
	}

	public void TrackLeaderBoard(string leaderboardName, long Score){
		// The dictionary indexer throws KeyNotFoundException for a name that was not loaded.
		string googleLeaderboardID = leaderboards[leaderboardName];
		Debug.Log(">>>>>>>>>>>>>>>>>>> TRACKING LEADERBOARD ITEM : " + leaderboardName +" WITH SCORE : "+ Score);
		var gpgs = PrivadorGPGS.GetInstance();
		if(gpgs!=null){
			StartCoroutine(gpgs.PostToLeaderBoards(googleLeaderboardID, Score ));
		}else{
			Debug.Log("CANNOT TRACK LEADERBOARD ITEM : " + leaderboardName + "AS GPGS NULL!!!!");
		}
	}

	/// <summary>
	/// Skips the name map, so it can post to an ID that is not in the resource file.
	/// </summary>
	public void TrackContestLeaderboard( string id, long score ){
		var gpgs = PrivadorGPGS.GetInstance();
		if(gpgs!=null){
			StartCoroutine(gpgs.PostToLeaderBoards( id, score ) );
		}else{
			Debug.Log("CANNOT TRACK LEADERBOARD ITEM : " + id + "AS GPGS NULL!!!!");
		}
	}
}
