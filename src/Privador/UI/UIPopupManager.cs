/*
 * Shows one popup at a time by instantiating a popup prefab under this object. Each short
 * ShowPopup overload fills in the type and leaves unused callbacks null. A cancel callback makes
 * an Info popup, yes and no callbacks make a Prompt, and a time makes a Timed popup. All of them
 * end in the full overload, which builds the panel and stores it as the current popup.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Privador.UI {
    public class UIPopUpManager : MonoBehaviour
    {
        private static UIPopUpManager _instance;
        public static UIPopUpManager Instance { get { return _instance; } }

        UIPopupPanel _currentPopUpPanel;

        void Awake()
        {
            _instance = this;
        }

        #region PopUpMethod's

        public void ShowPopup(string msg, UnityAction cancelEvent)
        {
            ShowPopup(string.Empty, msg, cancelEvent);
        }

        public void ShowPopup(string title, string msg, UnityAction cancelEvent)
        {
            ShowPopup(title, null, msg, UIEnums.UIPopupType.Info, null, null, cancelEvent, 1f);
        }

        public void ShowPopup(string title, Sprite icon, string msg, UnityAction cancelEvent)
        {
            ShowPopup(title, icon, msg, UIEnums.UIPopupType.Info, null, null, cancelEvent, 1f);
        }

        public void ShowPopup(string msg, UnityAction yesEvent, UnityAction noEvent)
        {
            ShowPopup(string.Empty, msg, yesEvent, noEvent);
        }

        public void ShowPopup(string title, string msg, UnityAction yesEvent, UnityAction noEvent)
        {
            ShowPopup(title, null, msg, UIEnums.UIPopupType.Prompt, yesEvent, noEvent, null, 1f);
        }

        public void ShowPopup(string title, Sprite icon, string msg, UnityAction yesEvent, UnityAction noEvent)
        {
            ShowPopup(title, icon, msg, UIEnums.UIPopupType.Prompt, yesEvent, noEvent, null, 1f);
        }

        public void ShowPopup(string msg, float timeToClose)
        {
            ShowPopup(string.Empty, msg, timeToClose);
        }

        public void ShowPopup(string title, string msg, float timeToClose)
        {
            ShowPopup(title, null, msg, UIEnums.UIPopupType.Timed, null, null, null, timeToClose);
        }

        public void ShowPopup(string title, Sprite icon, string msg, float timeToClose)
        {
            ShowPopup(title, icon, msg, UIEnums.UIPopupType.Timed, null, null, null, timeToClose);
        }

        /// <summary>
        /// timeToClose defaults to 1 and is passed to Setup for every popup type.
        /// </summary>
        public void ShowPopup(string title, Sprite icon, string msg, UIEnums.UIPopupType type, UnityAction yesEvent, UnityAction noEvent, UnityAction closeEvent, float timeToClose = 1f)
        {
            // Unity's object truthiness treats a destroyed panel as absent. If a panel is still
            // held, this call only closes it and clears the reference, and the requested popup is
            // not shown.
            if (_currentPopUpPanel)
            {
                _currentPopUpPanel.ClosePopup();
                _currentPopUpPanel = null;
                return;
            }

            // The prefab is loaded from a Resources folder on every call.
            GameObject popPrefab = Resources.Load("Popups/POP_UP") as GameObject;
            GameObject instance = Instantiate(popPrefab, transform.position, Quaternion.identity) as GameObject;
            instance.transform.SetParent(transform);

            RectTransform rectTransform = instance.GetComponent<RectTransform>();

            UIUtil.SetDefaultScale(rectTransform);
            // Anchors from 0 to 1 with a zero size delta stretch the popup over its parent,
            // centred on its pivot.
            UIUtil.SetPivotAndAnhors(rectTransform, new Vector2(0.5f, 0.5f), Vector2.zero, Vector2.one);
            rectTransform.sizeDelta = new Vector2(0f, 0f);

            UIPopupPanel popUpPanel = instance.GetComponent<UIPopupPanel>();
            popUpPanel.Setup(title, icon, msg, type, yesEvent, noEvent, closeEvent, timeToClose);

            _currentPopUpPanel = popUpPanel;
        }

        public bool IsAnyPopupActive
        {
            // Unity's overloaded comparison makes a destroyed panel equal null, so this turns
            // false once the panel object is gone, even if the reference was never cleared.
            get { return _currentPopUpPanel != null; }
        }

        #endregion
    }
}
