using Privador.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameHostProgram
{
    /// <summary>
    /// The MainMenu scene: the menu canvas with MainMenu and the children its Awake looks up, the
    /// UIScreenManager with its screens, the popup manager, Gratification and the menu's systems.
    /// Each screen and system is built by its own part of this class.
    /// </summary>
    public static partial class MainMenuScene
    {
        public static void Build()
        {
            GameHostProgram.Build.Add<EventSystem>("EventSystem", null);
            GameHostProgram.Build.Add<UIHelper>("UIHelper", null);

            GameObject canvas = GameHostProgram.Build.Node("MainMenuCanvas", null);
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            Transform root = canvas.transform;

            Image coins = GameHostProgram.Build.Image("Coins", root);
            GameHostProgram.Build.Text("CoinsText", coins.transform);
            GameHostProgram.Build.Toggle("Sound", root);
            Button google = GameHostProgram.Build.Button("GoogleSignIn", root, "Sign In");
            GameHostProgram.Build.Button("Facebook", root);
            GameHostProgram.Build.Button("Twitter", root);
            GameHostProgram.Build.Button("Btn_Achievements", root);
            GameHostProgram.Build.Button("Btn_Leaderboard", root);
            Toggle arcade = GameHostProgram.Build.Toggle("Arcade", root);
            GameHostProgram.Build.Toggle("DeathMatch", root);
            GameHostProgram.Build.Toggle("Store", root);
            // The mode buttons' inner images, set back to white as they are pressed and released.
            foreach (string mode in new[] { "Arcade", "DeathMatch", "Store" })
            {
                root.Find(mode).gameObject.AddComponent<ChangeButtonImage>();
                GameHostProgram.Build.Image("Image", root.Find(mode));
            }
            // Swipes on the left half for player 1, on the right half for player 2.
            GameHostProgram.Build.Add<CharacterSwipeControl>("CharacterSwipeControl", null);
            GameObject dailyQuest = GameHostProgram.Build.Ui("DailyQuest", root);

            GameObject screens = GameHostProgram.Build.Ui("Screens", root);
            InGameDummyScreen main = GameHostProgram.Build.Ui("MainMenuScreen", screens.transform).AddComponent<InGameDummyScreen>();
            main.screenID = UIEnums.UIScreenID.MainMenu;
            InGameDummyScreen store = GameHostProgram.Build.Ui("StoreScreen", screens.transform).AddComponent<InGameDummyScreen>();
            store.screenID = UIEnums.UIScreenID.Store;
            GameHostProgram.Build.Button("Back", store.transform, "Back");
            BuildArcade(screens.transform);
            BuildTournament(screens.transform);
            UIScreenManager manager = screens.AddComponent<UIScreenManager>();
            manager.screenToStart = UIEnums.UIScreenID.MainMenu;

            GameHostProgram.Build.Ui("Popups", root).AddComponent<UIPopUpManager>();
            Text centre = GameHostProgram.Build.Inactive(GameHostProgram.Build.Text("CentreText", root).gameObject).GetComponent<Text>();
            GameHostProgram.Build.Add<Gratification>("Gratification", null).centreText = centre;
            BuildSystems(root);
            BuildQuests();

            MainMenu menu = canvas.AddComponent<MainMenu>();
            menu.dailyQuest = dailyQuest;
            menu.googleText = google.GetComponentInChildren<Text>();
            menu.arcadeToggle = arcade;
        }

        static partial void BuildArcade(Transform screens);

        static partial void BuildTournament(Transform screens);

        static partial void BuildSystems(Transform canvas);

        static partial void BuildQuests();
    }
}
