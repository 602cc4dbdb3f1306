/*
 * Shows an update prompt from GameManager.displayVersionType, which is read only once, in Start.
 * FORCE opens the panel with a must-update message, and INFO also activates every button whose
 * name contains "Later". Clicks are routed by button GameObject name: "Download" opens the store
 * page for the platform, and "DownloadLater" hides the panel and resets the type to NONE.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Privador.GameConsts;
using Privador;

public class VersionInfoUI : MonoBehaviour
{
    public const string androidAppLink = "https://play.google.com/store/apps/details?id=com.example.fightinggame";
    public const string iOSAppLink = "https://itunes.apple.com/us/app/example-fighting-game/id0000000000?ls=1&mt=8";
    private Button[] _buttons;
    public GameObject panel;
    public Text infoText;
    void Awake()
    {
        _buttons = GetComponentsInChildren<Button>(true);

        // Each loop pass has its own b, so every listener passes its own button to OnClick.
        foreach (var b in _buttons) { b.onClick.AddListener(delegate { this.OnClick(b); }); }
    }

    void Start()
    {
        if (GameManager.Instance.displayVersionType == Enums.ForceUpdateType.FORCE)
        {
            if (panel)
                panel.SetActive(true);
            if (infoText)
                infoText.text = "There is a new version of this game is available, please update to continue.";
        }
        else if (GameManager.Instance.displayVersionType == Enums.ForceUpdateType.INFO)
        {
            foreach (Button b in _buttons)
            {
                // Any button with "Later" in its name is activated, but OnClick only acts on the
                // exact name "DownloadLater".
                if (b.name.Contains("Later"))
                    b.gameObject.SetActive(true);
            }
            if (panel)
                panel.SetActive(true);
            if (infoText)
                infoText.text = "There is a new version of this game is available in store, would you like to update?";
        }
    }

    //Handle button click's
    public void OnClick(Button b)
    {
        // Names are matched exactly, and any other button is ignored.
        switch (b.name)
        {
            case "Download":
                OpenAppURL();
                break;
            case "DownloadLater":
                if (panel)
                    panel.SetActive(false);
                GameManager.Instance.displayVersionType = Enums.ForceUpdateType.NONE;
                break;
        }

    }

    private void OpenAppURL()
    {
        // On other platforms, the editor included, nothing is opened.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Application.OpenURL(androidAppLink);
                break;

            case RuntimePlatform.IPhonePlayer:
                Application.OpenURL(iOSAppLink);
                break;
        }
    }
}
