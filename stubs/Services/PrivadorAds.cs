// Stand-in for MeldeLia's ad plugin wrapper (AdMob SDK not available here): no ad is shown; each request
// is printed and recorded. Its object sits in the first scene; GetInstance is null until its Awake ran.
using System.Collections.Generic;
using UnityEngine;

namespace MeldeLia
{
    public class PrivadorAds : MonoBehaviour
    {
        static PrivadorAds _instance;

        public static bool BannerVisible { get; private set; }
        public static readonly List<string> Requests = new List<string>();

        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (_instance != this)
            {
                Destroy(this);
            }
        }

        public static PrivadorAds GetInstance()
        {
            return _instance;
        }

        public static void ClearRecords()
        {
            Requests.Clear();
            BannerVisible = false;
        }

        public void ShowBanner()
        {
            BannerVisible = true;
            Record("banner shown");
        }

        public void HideBanner()
        {
            BannerVisible = false;
            Record("banner hidden");
        }

        public void ShowInterstitial()
        {
            Record("interstitial");
        }

        // The exit ad closes the app when it is dismissed; here there is no ad, so the app quits at once.
        public void ShowInterstitialAtExit()
        {
            Record("interstitial at exit");
            Application.Quit();
        }

        static void Record(string request)
        {
            Requests.Add(request);
            Debug.Log("[Ads] " + request + " (no ad shown here)");
        }
    }
}
