// Stand-in for the Flurry analytics SDK's Android settings (SDK not available here): the setting is kept.
using UnityEngine;

namespace Analytics
{
    public static class FlurryAndroid
    {
        public static bool LogEnabled { get; private set; }

        public static void SetLogEnabled(bool enabled)
        {
            LogEnabled = enabled;
            Debug.Log("[Flurry] Android log " + (enabled ? "enabled" : "disabled"));
        }
    }
}
