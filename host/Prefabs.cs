/*
 * Registers placeholder assets with the host under the paths the scripts load: a short silent clip
 * for each sound, the screen animator controller and the popup prefab builder. It then calls the
 * fight, special and tournament registrations from the class's other parts. The screen controller
 * switches between Close and Open on the IsOpen bool.
 */
using Privador.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GameHostProgram
{
    /// <summary>
    /// The prefab and asset builders, one for each Resources.Load path the scripts use.
    /// </summary>
    public static partial class Prefabs
    {
        public static readonly string[] Clips = { "Default", "ButtonClick", "Timer", "impact_1", "FemaleGrunt5", "Punches/Punch1", "Punches/Punch2", "Kicks/Kick1", "Kicks/Kick2" };

        public static void Register()
        {
            foreach (string clip in Clips)
            {
                // The clip is named after the text past the last '/': "Punches/Punch1" gives
                // "Punch1", and "Default" has no '/', so LastIndexOf returns -1 and the whole name
                // is kept. Each clip is 22050 mono samples at 44100 Hz, half a second.
                AudioClip audioClip = AudioClip.Create(clip.Substring(clip.LastIndexOf('/') + 1), 22050, 1, 44100, false);
                // The key keeps the full path, so this registers "Audio/SFX/Punches/Punch1".
                Host.RegisterResource("Audio/SFX/" + clip, audioClip);
            }
            Host.RegisterResource("Animations/DefaultUIScreenAnimator", ScreenAnimator());
            Host.RegisterPrefab("Popups/POP_UP", BuildPopup);
            RegisterFight();
            RegisterSpecial();
            RegisterTournament();
        }

        static partial void RegisterFight();

        static partial void RegisterSpecial();

        static partial void RegisterTournament();

        /// <summary>
        /// A screen opens and closes through the bool IsOpen.
        /// </summary>
        private static RuntimeAnimatorController ScreenAnimator()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController("DefaultUIScreenAnimator");
            controller.AddParameter("IsOpen", AnimatorControllerParameterType.Bool);
            controller.AddState("Close", length: 0.25f);
            controller.AddState("Open", length: 0.25f);
            // The two transitions test IsOpen in opposite senses, so setting it true opens the
            // screen and setting it false closes it.
            controller.AddTransition("Close", "Open", 0.1f, null, AnimatorCondition.If("IsOpen"));
            controller.AddTransition("Open", "Close", 0.1f, null, AnimatorCondition.IfNot("IsOpen"));
            // Screens start in Close until something sets IsOpen.
            controller.DefaultState = "Close";
            return controller;
        }

        private static void BuildPopup(GameObject root)
        {
            root.AddComponent<RectTransform>();
            Build.Text("Title", root.transform);
            Build.Image("Icon", root.transform);
            Build.Text("Message", root.transform);
            Build.Button("OK", root.transform, "OK");
            Build.Button("Yes", root.transform, "Yes");
            Build.Button("No", root.transform, "No");
            root.AddComponent<UIPopupPanel>();
        }
    }
}
