using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Privador.UI {
    /// <summary>
    /// Root of the Popups/POP_UP prefab. Info shows one button ("OK") that runs the close event,
    /// Prompt shows "Yes" and "No" that run their events, Timed closes itself after timeToClose.
    /// Every way out destroys the popup, so UIPopUpManager reads it as gone.
    /// </summary>
    public class UIPopupPanel : MonoBehaviour
    {
        public void Setup(string title, Sprite icon, string msg, UIEnums.UIPopupType type, UnityAction yesEvent, UnityAction noEvent, UnityAction closeEvent, float timeToClose)
        {
            GlobalHelper.FindChildGameObject(transform, "Title").GetComponent<Text>().text = title;
            GlobalHelper.FindChildGameObject(transform, "Message").GetComponent<Text>().text = msg;
            Image iconImage = GlobalHelper.FindChildGameObject(transform, "Icon").GetComponent<Image>();
            iconImage.sprite = icon;
            iconImage.gameObject.SetActive(icon != null);

            SetButton("OK", type == UIEnums.UIPopupType.Info, closeEvent);
            SetButton("Yes", type == UIEnums.UIPopupType.Prompt, yesEvent);
            SetButton("No", type == UIEnums.UIPopupType.Prompt, noEvent);

            if (type == UIEnums.UIPopupType.Timed)
            {
                Invoke("ClosePopup", timeToClose);
            }
        }

        private void SetButton(string name, bool shown, UnityAction action)
        {
            GameObject button = GlobalHelper.FindChildGameObject(transform, name);
            button.SetActive(shown);
            button.GetComponent<Button>().onClick.AddListener(() =>
            {
                ClosePopup();
                if (action != null)
                {
                    action();
                }
            });
        }

        public void ClosePopup()
        {
            Destroy(gameObject);
        }
    }
}
