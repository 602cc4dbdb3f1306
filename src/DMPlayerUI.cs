/*
 * Shows one player's entry in a list. Awake finds the frame, the defeat marker, the icon and the
 * name children by name. SetState recolors the frame grey, teal or red and can show the defeat
 * marker, while SetName and SetPlayerIcon fill in the text and sprite.
 */
using UnityEngine;
using UnityEngine.UI;
public class DMPlayerUI : MonoBehaviour
{

    public enum PlayerState
    {
        InActive,
        Active,
        Defeated
    }

    /// <summary>
    /// Colors are written as 0–255 RGB divided by 255; for example 151/255 ≈ 0.59 for green.
    /// </summary>
    private Color _activeColor = new Color(10.0f / 255.0f, 151.0f / 255.0f, 145.0f / 255.0f);
    private Color _defeatedColor = new Color(212.0f / 255.0f, 0, 0);
    private Color _inactiveColor = new Color(108.0f / 255.0f, 108.0f / 255.0f, 108.0f / 255.0f);

    private Image _border;
    private GameObject _defeateObj;
    private Image _playerIcon;
    private Text _name;

    void Awake()
    {
        _border = GlobalHelper.FindChildGameObject(transform, "Frame").GetComponent<Image>();
        _defeateObj = GlobalHelper.FindChildGameObject(transform, "DefeatImg");
        _playerIcon = GlobalHelper.FindChildGameObject(transform, "P_Icon").GetComponent<Image>();
        _name = GlobalHelper.FindChildGameObject(transform, "P_name").GetComponent<Text>();
    }

    public void SetState(PlayerState state)
    {
        switch (state)
        {
            case PlayerState.InActive:
                // Unity's bool test on a component is false when it is null or destroyed, so a
                // missing element just skips its step.
                if (_border){
                    _border.color = _inactiveColor;
                }
                if(_name)
                {
                    _name.color = Color.black;
                }
                break;
            // Active changes only the frame, so a name turned black by InActive stays black.
            case PlayerState.Active:
                if (_border)
                {
                    _border.color = _activeColor;
                }
                break;
            // Defeated turns the marker on, and no state here turns it off again.
            case PlayerState.Defeated:
                if (_border)
                {
                    _border.color = _defeatedColor;
                }

                if(_defeateObj)
                {
                    _defeateObj.SetActive(true);
                }
                break;
            default:
                break;
        }
    }

    public void SetName(string name)
    {
        if(_name)
        {
            _name.text = name;
        }
    }


    public void SetPlayerIcon(Sprite sprite)
    {
        if(_playerIcon)
        {
            _playerIcon.sprite = sprite;
        }
    }
}
