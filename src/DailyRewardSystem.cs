using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using static Privador.GameConsts.Enums;
using SimpleJSON;
using Privador;

public class DailyRewardSystem : MonoBehaviour {
	private string DAILY_REWARDS_LINK = "http://rewards.example/game/getPlayerLoginInterval.php?";
	// Add More Reward if required
	// Make sure that odd numbers are integers and even numbers are power ups.

	public GameObject dailyRewardsObj;
	/// <summary>
	/// Read at index currentDay - 1. Entries are either int coin amounts or PowerupFlags, and
	/// ClaimReward checks the type of each.
	/// </summary>
	public ArrayList rewards = new ArrayList (){
		100,
		PowerupFlags.HPBooster,
		200,
		PowerupFlags.DamageBooster,
		300,
		PowerupFlags.SpecialAttack,
		500
	};

	/// <summary>
	/// Stays -1 until the server reply sets it. Valid values are 1-based.
	/// </summary>
	public int currentDay = -1;

	private List<DailyRewardIcon> _dailyReWardIcons = new List<DailyRewardIcon> ();

	void Start () {
	
		// Rebuilt from the base link so the query parameters are appended only once.
		DAILY_REWARDS_LINK = "http://rewards.example/game/getPlayerLoginInterval.php?";
		//add query params to the url
		DAILY_REWARDS_LINK                                                                             += "fbId="+ SingleTon<GameManager>.Instance.facebookID + "&googleId="+SingleTon<GameManager>.Instance.googleID+"&deviceId=" + SystemInfo.deviceUniqueIdentifier;

		// Started by name, so StopCoroutine with the same string can stop it.
		StartCoroutine ("FetchDailyRewardsData");
	}

	IEnumerator FetchDailyRewardsData(){
		
		WWW www = new WWW(DAILY_REWARDS_LINK);
		yield return www;
		// Any failure leaves the panel hidden and currentDay unchanged.
		if (!www.isDone) {
			yield break;
		}
		if (!string.IsNullOrEmpty(www.error)) {
			yield break;
		}
		if (string.IsNullOrEmpty(www.text)) {
			yield break;
		}
		JSONNode loginData = JSON.Parse (www.text);

		if (loginData.Count == 0) {
			yield break;
		}
		//read the first entry to identify whether to display the daily rewards or not.
		//if it is the first login for the day, then daily rewards will be shown
		var showDailyRewards = Convert.ToBoolean(loginData["firstLoginToday"].AsInt);

		//fetch the consecutive login value which is stored in the DB
		currentDay = loginData["consecutiveLogin"].AsInt;

		if (showDailyRewards) {
			dailyRewardsObj.SetActive(true);

			_dailyReWardIcons = new List<DailyRewardIcon> (this.GetComponentsInChildren<DailyRewardIcon> (true));
			for(int i=0; i < _dailyReWardIcons.Count; i++){
				// currentDay is 1-based: day 3 highlights icon index 2 and dims all the others.
				if(i == currentDay - 1){
					_dailyReWardIcons[i].HighLight(true);
				}else{
					_dailyReWardIcons[i].HighLight(false);
				}
			}
			
		}
		
	}

	public void OnClick(Button button) {
		switch(button.name) {
		case "Claim":
			ClaimReward(currentDay - 1);
			dailyRewardsObj.SetActive(false);
			break;
		}
	}

	void ClaimReward(int day){
		// Days beyond the list length grant nothing.
		if (day >= rewards.Count) {
			return;
		}
		// If Power Up
		if (rewards [day] is PowerupFlags) {
			// Passes a count of 1 for the power-up. The int branch is then not reached.
			SingleTon<GameManager>.Instance.SetPowerUpCount((PowerupFlags)rewards[day],1);
			return;
		}
		// If Currency
		if (rewards [day] is int) {
			SingleTon<GameManager>.Instance.AddCoins((int)rewards[day]);
		}
	}
}
