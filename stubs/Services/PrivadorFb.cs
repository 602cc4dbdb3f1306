// Stand-in for MeldeLia's Facebook wrapper (Facebook SDK not available here): a share is printed and
// recorded instead of posted.
using System.Collections.Generic;
using UnityEngine;
using FB = Privador.GameConsts.PluginID.FB;

namespace MeldeLia
{
    public class PrivadorFb : SingleTon<PrivadorFb>
    {
        public static readonly List<string> Shares = new List<string>();

        public static void ClearRecords()
        {
            Shares.Clear();
        }

        public void FbShare()
        {
            string share = FB.title + " | " + FB.description + " | " + FB.link + " | " + FB.imageUrl;
            Shares.Add(share);
            Debug.Log("[Facebook] share: " + share);
        }
    }
}
