/*
 * Loads attack-animation settings from a JSON resource once on Awake and turns them into typed
 * values for callers. Initialize parses the file and sets _isDataAvailable, which
 * GetAttackAnimData checks before reading anything. A lookup goes from the integer set index to
 * the attack type's name, then to fixed keys. Free-text fields are mapped to enums by substring
 * matching, falling back to None or Max when nothing matches.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using static Privador.GameConsts.Enums;

public class CombatAnimDataFetcher : SingleTon<CombatAnimDataFetcher> {
	private TextAsset _textFile;
	public JSONNode _parsedData;
	private bool _isDataAvailable;
	public string jsonFilePath = "JSONData/CombatAnimSetsInfo";

	//Starts Initial Funcs
	private void Awake(){
		Initialize ();
	}
	
	private void Initialize(){
		_textFile = Resources.Load(jsonFilePath) as TextAsset;
		if (string.IsNullOrEmpty (_textFile.text)) {
			Debug.Log("Text file is empty");
		} else {
			_parsedData = JSON.Parse (_textFile.text);
		}
		// Unparsed, null or empty JSON leaves lookups disabled, so GetAttackAnimData then returns
		// a default struct.
		_isDataAvailable = _parsedData != null && _parsedData.Count != 0;
	}
	//Ends Initial Funcs

	public struct AttackAnimData
	{
		public float dist;
		public float colliderCheckAt;
		public List<PlayerAttackParts> attackTriggers;
		public HitArea targetHitArea;
		public HitDirection hitDirection;
	}


	/// <summary>
	/// With no data the returned struct keeps its defaults: zero distances, a null trigger list and
	/// default enum values.
	/// </summary>
	public AttackAnimData GetAttackAnimData(int setID,AttackType attackType){
		AttackAnimData data = new AttackAnimData ();
		if (_isDataAvailable) {
			JSONNode setNode = _parsedData [setID];
			JSONNode setData = setNode [attackType.ToString()];
			data.dist = setData ["dist"].AsFloat;
			data.colliderCheckAt = setData ["colliderCheckAt"].AsFloat;
			data.attackTriggers = GetAttackParts(setData["attackTriggers"].ToString());
			data.targetHitArea = GetHitArea(setData["targetHitArea"].ToString());
			data.hitDirection = GetHitDirection(setData["hitFrom"].ToString());
		}
		return data;
	}

	/// <summary>
	/// The list is split on commas only. For example, "Left Wrist,Right Knee" gives [LeftWrist,
	/// RightKnee]; the leading space on the second name is harmless because matching uses Contains.
	/// </summary>
	private List<PlayerAttackParts> GetAttackParts(string partNames){
		List<PlayerAttackParts> attackParts = new List<PlayerAttackParts> ();
		string[] partNameList = partNames.Split (',');
		for (int i = 0; i < partNameList.Length; i++) {
			attackParts.Add(GetAttackPart(partNameList[i]));
		}
		return attackParts;
	}

	/// <summary>
	/// The first match wins, so a name containing both "Right Wrist" and "Left Wrist" maps to
	/// RightWrist. An unmatched name yields None.
	/// </summary>
	private PlayerAttackParts GetAttackPart(string partName)
	{
		PlayerAttackParts part = PlayerAttackParts.None;
		if (partName.Contains ("Right Wrist")) {
			part = PlayerAttackParts.RightWrist;
		}
		else if (partName.Contains ("Left Wrist")) {
			part = PlayerAttackParts.LeftWrist;
		}
		else if (partName.Contains ("Right Elbow")) {
			part = PlayerAttackParts.RightElbow;
		}
		else if (partName.Contains ("Left Elbow")) {
			part = PlayerAttackParts.LeftElbow;
		}
		else if (partName.Contains ("Right Knee")) {
			part = PlayerAttackParts.RightKnee;
		}
		else if (partName.Contains ("Left Knee")) {
			part = PlayerAttackParts.LeftKnee;
		}
		else if (partName.Contains ("Right Foot")) {
			part = PlayerAttackParts.RightFoot;
		}
		else if (partName.Contains ("Left Foot")) {
			part = PlayerAttackParts.LeftFoot;
		}
		return part;
	}

	private HitArea GetHitArea(string hitArea)
	{
		HitArea area = HitArea.Max;
		if (hitArea.Contains ("Upper")) {
			area = HitArea.Upper;
		}
		else if (hitArea.Contains ("Middle")) {
			area = HitArea.Middle;
		}
		else if (hitArea.Contains("Lower")) {
			area = HitArea.Lower;
		}
		return area;
	}

	/// <summary>
	/// "Right" is tested before "Left", so a string containing both maps to FromRight. An unmatched
	/// string yields Max.
	/// </summary>
	private HitDirection GetHitDirection(string hitDir)
	{
		HitDirection dir = HitDirection.Max;
		if (hitDir.Contains ("Right")) {
			dir = HitDirection.FromRight;
		} 
		else if (hitDir.Contains ("Left")) {
			dir = HitDirection.FromLeft;
		} 
		else if (hitDir.Contains ("Straight")) {
			dir = HitDirection.Center;
		}
		return dir;
	}
}
