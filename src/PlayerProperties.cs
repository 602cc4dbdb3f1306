/*
 * Turns rows from a bundled JSON array into integer damage and health values. Awake here only sets
 * DoNotDestroyOnLoad, so InitializeData must be called before GetPlayerProps; until then
 * GetPlayerProps returns an all-zero struct.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class PlayerProperties : SingleTon<PlayerProperties>
{	
	public const string jsonFilePath = "JSONData/PlayerProps";

	private TextAsset _textFile;
	private JSONNode _parsedData;
	private bool _isDataAvailable;

	[System.Serializable]
	public struct PlayerProps
	{
		public int l1Damage;
		public int l2Damage;
		public int l3Damage;
		public int h1Damage;
		public int h2Damage;
		public int h3Damage;
		public int sp1Damage;
		public int sp2Damage;

		public int health;
	}

	public List<PlayerProps> allProps = new List<PlayerProps>();

	private void Awake()
	{
		DoNotDestroyOnLoad = true;
	}

	public void InitializeData()
	{
		_textFile = Resources.Load( jsonFilePath ) as TextAsset;
		if (string.IsNullOrEmpty( _textFile.text ))
			Debug.Log( "PlayerProperties file is empty....." );
		else
			_parsedData = JSON.Parse( _textFile.text );

		_isDataAvailable = _parsedData != null && !(_parsedData.Count == 0);
	}

	/// <summary>
	/// Each level picks its own row of the array: health from row healthLevel, the six attacks from
	/// row attackLevel, and both specials from row specialLevel.
	/// </summary>
	public PlayerProps GetPlayerProps( int healthLevel, int attackLevel, int specialLevel )
	{
		PlayerProps props = new PlayerProps();
		if (_isDataAvailable)
		{
			var probItemHealth = _parsedData[ healthLevel ];
			// Values are scaled by 10 and rounded by Convert.ToInt32, which rounds halves to even:
			// an HP of 12.5 gives 125, while 0.25 gives 2.5 and then 2.
			props.health = System.Convert.ToInt32( probItemHealth["HP"].AsFloat * 10 );

			var probItemAttack = _parsedData[ attackLevel ];
			props.l1Damage = System.Convert.ToInt32( probItemAttack["LA1"].AsFloat * 10);
			props.l2Damage = System.Convert.ToInt32( probItemAttack["LA2"].AsFloat * 10);
			props.l3Damage = System.Convert.ToInt32( probItemAttack["LA3"].AsFloat * 10);
			props.h1Damage = System.Convert.ToInt32( probItemAttack["HA1"].AsFloat * 10);
			props.h2Damage = System.Convert.ToInt32( probItemAttack["HA2"].AsFloat * 10);
			props.h3Damage = System.Convert.ToInt32( probItemAttack["HA3"].AsFloat * 10);


			var probItemSpecial = _parsedData[ specialLevel ];
			props.sp1Damage = System.Convert.ToInt32( probItemSpecial["SP1"].AsFloat * 10 );
			props.sp2Damage = System.Convert.ToInt32( probItemSpecial["SP2"].AsFloat * 10 );
		}
		return props;
	}
}
