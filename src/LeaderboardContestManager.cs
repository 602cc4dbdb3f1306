/*
 * Fetches contest details as JSON from a remote endpoint at startup. When the contest is on, it
 * copies the fields into contestInfo and loads three winner textures. InitContestInfo compares the
 * reported leaderboard ID with the one saved under CurrentContestLeaderboardID; on a change it
 * deletes the cached PNGs in persistentDataPath and saves the new ID. GetWinnerImg then reads each
 * texture from its cached file, or downloads it and writes the bytes there. SetTexture routes each
 * result into playerIcon, bodyTex or hairTex by TextureType.
 */
using System;
using System.IO;
using System.Collections;

using UnityEngine;

using SimpleJSON;
using Privador;

public class LeaderboardContestManager :  SingleTon<LeaderboardContestManager> {

	public const string contestDataURL = "http://contest.example/Akira/Contest/contestDetails.php";

	[Serializable]
	public class ContestInfo{
		public bool contestIsOn;
		public string playerIconPath = string.Empty;
		public string playerTexPath = string.Empty;
		public string playerHairTexPath = string.Empty;
		public string leaderboardID = string.Empty;
		public string winnerID = string.Empty;
		public string winMsg = string.Empty;
		public string contestInfoMsg = string.Empty;
		public string playerName = string.Empty;
		public string playerCountry = string.Empty;
		public string height = string.Empty;
		public string weight = string.Empty;
		public string chest = string.Empty;
		public string biceps = string.Empty;
	}
	public ContestInfo contestInfo = new ContestInfo();

	public Texture2D playerIcon;
	public Texture2D bodyTex;
	public Texture2D hairTex;

	private void Awake(){
		// Only the instance the singleton base reports survives; any other copy destroys its whole
		// GameObject and returns before DontDestroyOnLoad.
		if (SingleTon<LeaderboardContestManager>.Instance != this ){
			Destroy (this.gameObject);
			return;
		}
		DontDestroyOnLoad( this );
	}

	void Start(){
		StartCoroutine("InitContestInfo");
	}

	IEnumerator InitContestInfo(){
		WWW www = new WWW( contestDataURL );
		yield return www;

		// An unfinished request, a reported error or an empty body each stop the fetch and leave
		// contestInfo at its defaults, including contestIsOn false.
		if (!www.isDone || !string.IsNullOrEmpty( www.error ) || string.IsNullOrEmpty( www.text )){
			Debug.Log( "There is some problem loading contest data" );
			yield break;
		}

		JSONNode data = JSON.Parse( www.text );
		// isContestOn is read as an integer: 0 gives false and any other value, such as 1, gives
		// true.
		contestInfo.contestIsOn = Convert.ToBoolean( data["isContestOn"].AsInt );

		if (!contestInfo.contestIsOn){
			Debug.Log( "Contest if Off hence no need to fetch your information" );
			yield break;
		}

		contestInfo.playerIconPath = (string)data[ "playerIconPath" ];
		contestInfo.playerTexPath = (string)data[ "playerTexPath" ];
		contestInfo.playerHairTexPath = (string)data[ "playerHairTexPath" ];
		contestInfo.leaderboardID = (string)data[ "leaderboardID" ];
		contestInfo.winnerID = (string)data[ "winnerID" ];
		contestInfo.winMsg = (string)data[ "winMessage" ];
		contestInfo.contestInfoMsg = (string)data[ "contestInfoMsg" ];
		contestInfo.playerName = (string)data[ "PlayerName" ];
		contestInfo.playerCountry = (string)data[ "Country" ];
		contestInfo.height = (string)data[ "Height" ];
		contestInfo.weight = (string)data[ "Weight" ];
		contestInfo.chest = (string)data[ "Chest" ];
		contestInfo.biceps = (string)data[ "Biceps" ];

		//Check if contest is changed
		if (!IsSameLeaderboard( contestInfo.leaderboardID )){
			//Clear all images
			ResetPlayerImg( "bodyTex" );
			// These file names must match the fileName arguments passed to GetWinnerImg below, or
			// the stale cached images would survive a contest change.
			ResetPlayerImg( "playerIcon" );
			ResetPlayerImg( "hairTex" );

			//Save the current contest id
			SaveManager.SetString( "CurrentContestLeaderboardID", contestInfo.leaderboardID );
		}

		//download the images
		StartCoroutine( GetWinnerImg( "bodyTex", contestInfo.playerTexPath, TextureType.Body ) );
		// The three loads run as independent coroutines, so the textures can arrive in any order
		// and each field keeps its prior value until its own load succeeds.
		StartCoroutine( GetWinnerImg( "hairTex", contestInfo.playerHairTexPath, TextureType.Hair ) );
		StartCoroutine( GetWinnerImg( "playerIcon", contestInfo.playerIconPath, TextureType.Icon ) );
	}

	public enum TextureType {
		None,
		Icon,
		Body,
		Hair
	}

	IEnumerator GetWinnerImg( string fileName, string url, TextureType texType ){
		// For fileName "hairTex" this gives persistentDataPath + "/hairTex.png".
		string localPath = Application.persistentDataPath + "/" + fileName + ".png";
		// A cached file wins over the URL, so a new image is only downloaded once ResetPlayerImg
		// has deleted the file after a leaderboard ID change.
		if (File.Exists( localPath )){
			WWW localImg = new WWW( "file:///" + localPath );
			yield return localImg;
			SetTexture( localImg.texture, texType );
		}
		else{
			WWW www = new WWW( url );
			yield return www;
			// A failed download is logged and neither set nor cached.
			if (!string.IsNullOrEmpty( www.error )){
				Debug.Log( www.error );
				yield break;
			}
			SetTexture( www.texture, texType );
			// The response bytes are written as received under the .png name, and only after a
			// download without an error.
			File.WriteAllBytes( localPath, www.bytes );
		}
	}

	void SetTexture( Texture2D tex, TextureType texType ){
		switch (texType){
			case TextureType.Icon:
				playerIcon = tex;
			break;
			
			case TextureType.Body:
				bodyTex = tex;
			break;
			
			case TextureType.Hair:
				hairTex = tex;
			break;
			
			// TextureType.None leaves all three texture fields unchanged.
			default:
			break;
		}
	}

	/// <summary>
	/// On the first run the current id is stored and then compared with itself, so the result is
	/// true and no cache is cleared. With "A" saved and "B" passed, it returns false, and the
	/// caller then saves "B".
	/// </summary>
	bool IsSameLeaderboard( string id ){
		//If no saved leaderboard id set it to current
		if (!SaveManager.HasKey( "CurrentContestLeaderboardID" )){
			SaveManager.SetString( "CurrentContestLeaderboardID", id );
		}
		string savedID = SaveManager.GetString( "CurrentContestLeaderboardID" );

		return string.Equals( savedID, id );
	}

	void ResetPlayerImg( string fileName ){
		string localPath = Application.persistentDataPath + "/" + fileName + ".png";
		// A missing file is simply skipped.
		if ( File.Exists( localPath ) ){
			File.Delete( localPath );
		}
	}
}
