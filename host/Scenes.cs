using MeldeLia;
using Privador;
using UnityEngine;

namespace GameHostProgram
{
    /// <summary>
    /// The scene builders: each creates only the objects, names, tags, components and inspector
    /// references that the game's scripts look up or read.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene("Splash", BuildSplash);
            Host.RegisterScene("MainMenu", MainMenuScene.Build);
            Host.RegisterScene("Loading", BuildLoading);
            RegisterArenas();
        }

        static partial void RegisterArenas();

        /// <summary>
        /// The splash: SplashScreen loads the main menu after 3 s; the plug-in objects are kept
        /// across scenes. The splash Animator's state runs SplashBehaviour, which watches the
        /// "BrothersTitle" image; no clip fades it here, so the 3 s load goes first. The version check
        /// runs here, before the menu's VersionInfoUI starts.
        /// </summary>
        private static void BuildSplash()
        {
            Build.Add<SplashScreen>("SplashScreen", null);
            RuntimeAnimatorController splash = new RuntimeAnimatorController("Splash");
            splash.AddState("Splash", 3f, false, null, typeof(SplashBehaviour));
            GameObject title = Build.Ui("Splash", null);
            title.AddComponent<Animator>().runtimeAnimatorController = splash;
            Build.Image("BrothersTitle", title.transform);
            GameObject plugins = Build.Node("Plugins", null);
            plugins.AddComponent<PrivadorAnalytics>();
            plugins.AddComponent<PrivadorAds>();
            plugins.AddComponent<PrivadorGPGS>();
            Build.Add<BundleVersionChecker>("BundleVersionChecker", null);
        }

        private static void BuildLoading()
        {
            Build.Add<LevelLoadManager>("LevelLoadManager", null);
        }
    }
}
