using System.Collections.Generic;
using UnityEngine;

namespace MeldeLia
{
	/// <summary>
	/// Singleton wrapper that forwards events and timed events to Flurry.
	/// </summary>
	public class PrivadorAnalytics : MonoBehaviour {
		
		//Singleton pattern static member
		static PrivadorAnalytics _instance = null;

		//Open Debug for enabling log
		[SerializeField]
		private bool m_Debug = false;

		//Flurry Key
		private string m_android_flurryKey = string.Empty;
		private string m_ios_flurryKey = string.Empty;

		void Awake()
		{
			//Assign static 
			if( _instance == null)
			{
				_instance = this;
			}
			else if( _instance != this)
			{
				// A later copy goes; the first instance is always the one kept across scene loads.
				Destroy(this);
				return;
			}
			DontDestroyOnLoad(_instance);
		}

		//Public static Getter for instance
		public static PrivadorAnalytics GetInstance()
		{
			return _instance;
		}	


		void Start () {
			//Method for registering analytic applciation
			//----Adding the keys for the analytics
			m_android_flurryKey = "YOUR_ANDROID_FLURRY_KEY";
			m_ios_flurryKey = string.Empty;
			//Start flurry session
			StartFlurrySession ();

		}

		//Start Flurry session for logging events
		public void StartFlurrySession()
		{
			//Enable Log in debug mode
			Analytics.FlurryAndroid.SetLogEnabled (m_Debug);

			//Setting userId in flurry
			Analytics.Flurry.Instance.LogUserID(SystemInfo.deviceUniqueIdentifier);
			// Keys are passed iOS first, then Android.
			Analytics.Flurry.Instance.StartSession (m_ios_flurryKey, m_android_flurryKey);
		}

		//Log Events
		public void LogEvent( string logevent)
		{
			Analytics.Flurry.Instance.LogEvent (logevent);
		}
		/// <summary>
		/// A call with only a name binds to LogEvent(string), not this overload.
		/// </summary>
		public void LogEvent( string logEvent, params  string[] param)
		{
			Dictionary<string,string> dictionary = param.ToDict();
			LogEvent (logEvent, dictionary);
		}
		public void LogEvent(string logEvent, Dictionary<string,string> parameters)
		{
			Analytics.Flurry.Instance.LogEvent( logEvent, parameters);
		}

		private void OnDestory(){

		}

		//Begin Log and End Log for timed events
		public void BeginLogEvent( string eventName)
		{
			Analytics.Flurry.Instance.BeginLogEvent (eventName);
		}
		public void BeginLogEvent(string eventName, params string[] param)
		{
			Analytics.Flurry.Instance.BeginLogEvent(eventName, param.ToDict());
		}
		/// <summary>
		/// Pass the same name given to BeginLogEvent, or the timed event stays open.
		/// </summary>
		public void EndLogEvent( string eventName)
		{
			Analytics.Flurry.Instance.EndLogEvent (eventName);
		}
		public void EndLogEvent( string eventName, params string[] param)
		{
			Analytics.Flurry.Instance.EndLogEvent (eventName, param.ToDict());
		}
	}
}
