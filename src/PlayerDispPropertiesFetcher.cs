/*
 * Loads fighter display data from a bundled JSON resource when it wakes and returns four strings
 * per fighter: name, height, weight and fighting style. GetPlayerJSONName turns the Players enum
 * into the key looked up under the Fighters object.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using static Privador.GameConsts.Enums;

public class PlayerDispPropertiesFetcher : SingleTon<PlayerDispPropertiesFetcher> {

	public const string jsonFilePath = "JSONData/FighterDispProperties";

	private TextAsset _textFile;
	private JSONNode _parsedData;
	private bool _isDataAvailable;

	private void Awake(){
		InitializeData();
	}

	/// <summary>
	/// Gets the player properties.
	/// </summary>
	/// <returns>The player properties in form of list: name, height, weight and fighting style.</returns>
	public List<string> GetPlayerProps( Players player ){
		List<string> props = null;
		string playerName = GetPlayerJSONName(player);
		
		// Without loaded data the method returns null instead of a list.
		if (_isDataAvailable){
			var temp = _parsedData["Fighters"][playerName];
			props = new List<string>{
				(string)	temp["Name"],
				(string)	temp["Height"],
				(string)	temp["Weight"],
				(string)	temp["Fighting Style"]
			};
		}
		return props;
	}

	void InitializeData(){
		_textFile = Resources.Load( jsonFilePath ) as TextAsset;
		if (string.IsNullOrEmpty( _textFile.text ))
			Debug.Log( "PlayerProperties file is empty....." );
		else
			_parsedData = JSON.Parse( _textFile.text );
		
		// Data counts as available only when parsing produced a node with at least one entry.
		_isDataAvailable = _parsedData != null && !(_parsedData.Count == 0);
	}

	string GetPlayerJSONName( Players player ){
		switch (player){
		case Players.Akira:
			return "Akira";
		
		case Players.Johny:
			return "Johny";
		
		case Players.Ismail:
			return "Ismail";
		
		case Players.Ganpat:
			return "Ganpat";
		case Players.Ghodpade:
			return "Ghodpade";
		default:
			// Players values other than these five have no key and give null.
			return null;
		}
	}
}
