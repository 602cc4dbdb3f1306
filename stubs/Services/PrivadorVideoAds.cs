// Stand-in for MeldeLia's video ad wrapper (Unity Ads SDK not available here): no video ad is ever ready,
// so a request ends without showing one.
using System.Collections;
using UnityEngine;

namespace MeldeLia
{
    public class PrivadorVideoAds : SingleTon<PrivadorVideoAds>
    {
        public static int ShowRequests { get; private set; }

        public static void ClearRecords()
        {
            ShowRequests = 0;
        }

        public bool IsReady
        {
            get { return false; }
        }

        public IEnumerator ShowAdWhenReady()
        {
            ShowRequests++;
            if (!IsReady)
            {
                Debug.Log("[VideoAds] no video ad ready; none shown");
                yield break;
            }
        }
    }
}
