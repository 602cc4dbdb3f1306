/*
 * Defines the popup kinds a panel is set up with and the screen IDs screens are found by; NONE
 * means no screen.
 */
namespace Privador.UI {
    public class UIEnums
    {
        public enum UIPopupType
        {
            Info,
            Prompt,
            Timed,
            Static
        }

        public enum UIScreenID
        {
			MainMenu,
			Achievements,
			Options,
			Store,
			LevelSelection,
			Credits,
			HUD,
			PauseMenu,
			GameOver,
			TournametFixure,
			Arcade,
			Tournament,
            NONE
        }
    }
}
