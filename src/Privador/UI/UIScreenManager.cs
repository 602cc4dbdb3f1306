/*
 * Switches between child UIScreen objects by screen ID and keeps a list of visited screens for
 * back navigation. Awake may open a start screen, and GoToScreen closes or hides the current
 * screen and opens the new one. GoBack picks an earlier entry from the list, and Escape runs the
 * screen's own handler before going back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Privador.UI;
using MeldeLia;
using System.Collections.Generic;

namespace Privador.UI {
    public class UIScreenManager : MonoBehaviour
    {
        private static UIScreenManager _instance = null;
        public static UIScreenManager Instance { get { return _instance; } }

        /// <summary>
        /// True until the first GoToScreen completes, so the start screen can be opened even though
        /// it is already current.
        /// </summary>
        private bool _isInitialCall;

        public UIEnums.UIScreenID currentScreen = UIEnums.UIScreenID.NONE;
        private List<UIEnums.UIScreenID> _previousScreens = new List<UIEnums.UIScreenID>();
        public UIEnums.UIScreenID screenToStart = UIEnums.UIScreenID.NONE;

        private void Awake()
        {
            _instance = this;
            _isInitialCall = true;

            // Only in a scene whose name contains MainMenu does a start screen set on the game
            // manager replace the one set here.
            if (Application.loadedLevelName.Contains("MainMenu"))
            {
                if (SingleTon<GameManager>.Instance && SingleTon<GameManager>.Instance.screenToStart != UIEnums.UIScreenID.NONE)
                {
                    screenToStart = SingleTon<GameManager>.Instance.screenToStart;
                }
            }

            if (screenToStart != UIEnums.UIScreenID.NONE)
            {
                // currentScreen is set first, so the initial GoToScreen treats the start screen as
                // both current and new. It is asked to close, then reopened and recorded once in
                // the history.
                currentScreen = screenToStart;
                GoToScreen(screenToStart, true);
            }
        }

        private void Start()
        {
            if (EventSystem.current == null)
            {
                Debug.LogError("There is no EeventSystem UI may not function as expected...");
            }
        }

        #region Functionality

        private void Update()
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                UIScreen screen = GetCurrentScreen();

                if (screen.onEscape != null)
                {
                    screen.onEscape();
                }

                if (screen.canGoBack)
                {
                    // With one entry or none, Escape only logs instead of navigating.
                    if (_previousScreens.Count <= 1)
                    {
                        Debug.Log("QuitPoopup");
                    }
                    else
                    {
                        GoBack();
                    }
                }
            }
        }

        public void GoToScreen(UIEnums.UIScreenID screen, bool disableCurrentScreen = true)
        {
            UIScreen current = GetScreen(currentScreen);
            UIScreen newScreen = GetScreen(screen);

            if (currentScreen == screen && !_isInitialCall)
            {
                return;
            }

            if (current == null)
            {
                Debug.LogError("[UI Framework] - Could not find the screen : " + currentScreen + " : please make sure the screen exists");
                return;
            }

            if (newScreen == null)
            {
                Debug.LogError("[UI Framework] - Could not find the screen : " + screen + " : please make sure the screen exists");
                return;
            }

            // An animated screen not already closing is told to close, and its own Update
            // deactivates it; a screen asked to stay is left open.
            if (disableCurrentScreen && current.animator != null && !current.animator.GetCurrentAnimatorStateInfo(0).IsName("Close"))
            {
                current.IsOpen = false;
            }
            else if (disableCurrentScreen)
            {
                current.gameObject.SetActive(false);
            }
            else
            {
                // When the current screen stays, the new one is placed right after it among its
                // siblings, so it is drawn over it.
                newScreen.transform.SetSiblingIndex(current.transform.GetSiblingIndex() + 1);
            }

            current.SetInteractable(false);
            newScreen.gameObject.SetActive(true);
			if (newScreen.animator != null)
			{
                // A screen already in its Open state is not signalled again.
                if(!newScreen.animator.GetCurrentAnimatorStateInfo(0).IsName("Open"))
				    newScreen.IsOpen = true;
			}
            newScreen.SetInteractable(true);

            // History holds each ID once, in first-visit order, and revisiting does not move an
            // entry. Going MainMenu, Options, Store and back to Options leaves the list as
            // MainMenu, Options, Store.
            if (!_previousScreens.Contains(currentScreen))
            {
                _previousScreens.Add(currentScreen);
            }

            if (!_previousScreens.Contains(screen))
            {
                _previousScreens.Add(screen);
            }

            currentScreen = screen;

            _isInitialCall = false;
			// The screen name is appended to the event text with no separator.
			PrivadorAnalytics.GetInstance().LogEvent("Current Screen Visited"+currentScreen.ToString());
        }

        private UIScreen GetScreen(UIEnums.UIScreenID screenID)
        {
            // Every lookup searches all child screens, inactive ones included, and returns the
            // first with a matching ID.
            UIScreen[] screens = GetComponentsInChildren<UIScreen>(true);
            foreach (var screen in screens)
            {
                if (screen.screenID == screenID)
                {
                    return screen;
                }
            }
            Debug.Log("Cannot get the screen " + screenID);
            return null;
        }


        public void GoBack()
        {
            int prevScreen_index = 0;
            UIEnums.UIScreenID leavingScreen = currentScreen;

            // With at most one history entry it opens MainMenu.
            if (_previousScreens.Count <= 1)
            {
                GoToScreen(UIEnums.UIScreenID.MainMenu);
                // Removal comes after navigation because GoToScreen adds the leaving screen to the
                // history if it is missing.
                _previousScreens.Remove(leavingScreen);
            }
            else
            {
                if (_previousScreens.IndexOf(leavingScreen) > 0)
                {
                    // Goes to the entry before the current one: with history MainMenu, Options,
                    // Store and Store shown, it opens Options and Store is removed. The first
                    // entry, like a screen not in history, goes to the last one.
                    prevScreen_index = _previousScreens.IndexOf(leavingScreen) - 1;
                }
                else
                {
                    prevScreen_index = _previousScreens.Count - 1;
                }
                GoToScreen(_previousScreens[prevScreen_index]);
                _previousScreens.Remove(leavingScreen);
            }
        }

        public UIScreen GetCurrentScreen()
        {
            return GetScreen(currentScreen);
        }

        public void EnableOrDisableInput(UIEnums.UIScreenID screen, bool value)
        {
            UIScreen s_screen = GetScreen(screen);
            if (s_screen != null)
            {
                // Only raycast blocking changes; for a screen with an animator, its Update resets
                // this every frame.
                s_screen.canvasGroup.blocksRaycasts = value;
            }
        }

        #endregion
    }
}
