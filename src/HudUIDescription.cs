using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The HUD's help popup: shows a message pointing at a HUD element; Close hides it and runs the
/// callback given with it.
/// </summary>
public class HudUIDescription : SingleTon<HudUIDescription>
{
    public GameObject panel;
    public Text message;

    private UnityAction _onClose;
    private bool _isActive;

    public void HighLightElement(GameObject element, string msg, UnityAction onClose)
    {
        _onClose = onClose;
        _isActive = true;
        Debug.Log("[HudUIDescription] " + element.name + ": " + msg);
        if (panel)
        {
            panel.SetActive(true);
            panel.transform.position = element.transform.position;
        }
        if (message)
        {
            message.text = msg;
        }
    }

    public bool IsAnyPopUpActive()
    {
        return _isActive;
    }

    public void Close()
    {
        if (!_isActive)
        {
            return;
        }
        _isActive = false;
        if (panel)
        {
            panel.SetActive(false);
        }
        UnityAction onClose = _onClose;
        _onClose = null;
        if (onClose != null)
        {
            onClose();
        }
    }
}
