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
        /// across scenes.
        /// </summary>
        private static void BuildSplash()
        {
            Build.Add<SplashScreen>("SplashScreen", null);
            GameObject plugins = Build.Node("Plugins", null);
            plugins.AddComponent<PrivadorAnalytics>();
            plugins.AddComponent<PrivadorAds>();
            plugins.AddComponent<PrivadorGPGS>();
        }

        private static void BuildLoading()
        {
            Build.Add<LevelLoadManager>("LevelLoadManager", null);
        }
    }
}
