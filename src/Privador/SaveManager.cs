/*
 * Static wrappers over Unity's PlayerPrefs give the game one place to read, write, check and
 * delete saved values; bools are stored as ints.
 */
using UnityEngine;
using System;

namespace Privador
{
	public static class  SaveManager
	{
		public static void ClearSaveData()
		{
			PlayerPrefs.DeleteAll();
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static void SetInt(string key, int val)
		{
			PlayerPrefs.SetInt(key, val);
		}

		public static void SetFloat(string key, float val)
		{
			PlayerPrefs.SetFloat(key, val);
		}

		public static void SetString(string key, string val)
		{
			PlayerPrefs.SetString(key, val);
		}

		public static void SetBool(string key, bool val)
		{
			// True saves 1 and false saves 0. GetBool treats any nonzero int as true, and a
			// missing key, which reads as 0, as false.
			SetInt(key, Convert.ToInt32(val));
		}

		public static int GetInt(string key)
		{
			return PlayerPrefs.GetInt(key);
		}

		public static float GetFloat(string key)
		{
			return PlayerPrefs.GetFloat(key);
		}
		
		public static string GetString(string key)
		{
			return PlayerPrefs.GetString(key);
		}

		public static bool GetBool(string key)
		{
			return Convert.ToBoolean(GetInt(key));
		}
	}
}
