/*
 * Drives one player's health bar. Awake finds the icon, fill, background fill, background rect and
 * highlight children. LoadIcon reads the character of player 1 or 2 from GameManager, as chosen by
 * playerType, and loads the matching sprite from Resources. UpdateHealthBar passes the two fill
 * images to a Gratification coroutine that runs on this component. The booster toggle resizes the
 * background and highlight rects, and StartHealthBarShake fires an Animator trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using Privador;
using Privador.UI;
using static Privador.GameConsts;

public class PlayerHealthbarUI : MonoBehaviour {

    public Enums.PlayerType playerType;

    public Image icon;
    public Image filler;
    public Image bgFill;
    public RectTransform extraFiller;

    private bool _healthBarModified;

    private Animator _animator;
    private RectTransform _highLightRectTr;

    // Use this for initialization
    void Awake () {
        icon = GlobalHelper.FindChildGameObject(transform, "PlayerIcon").GetComponent<Image>();

        filler = GlobalHelper.FindChildGameObject(transform, "Fill").GetComponent<Image>();

        bgFill = GlobalHelper.FindChildGameObject(transform, "BGFill").GetComponent<Image>();

        GameObject go = GlobalHelper.FindChildGameObject(transform, "Background");
        extraFiller = go.GetComponent<RectTransform>();
        // The Animator is optional; StartHealthBarShake checks for it.
        _animator = GetComponent<Animator>();

        _highLightRectTr = GlobalHelper.FindChildGameObject(transform, "H_HG").GetComponent<RectTransform>();
    }

    public void Setup()
    {
        LoadIcon();
    }

    public void UpdateHealthBar(int val, int maxHealth = 100) {

        // The coroutine runs on this MonoBehaviour, so deactivating or destroying this object
        // stops it partway.
        StartCoroutine(Gratification.Instance.UpdatePlayerHealth(val, filler ,bgFill, maxHealth));

    }

    public void LoadIcon()
    {
        // Any other playerType leaves the current icon unchanged.
        switch (playerType)
        {
            case Enums.PlayerType.Player1:
                SetUpIconFor(GameManager.Instance.player1);
                break;
            case Enums.PlayerType.Player2:
                SetUpIconFor(GameManager.Instance.player2);
                break;

            default:
                break;
        }
    }

    private void SetUpIconFor(Enums.Players player)
    {
        switch (player)
        {
            case Enums.Players.Akira:
                // Resources.Load takes a path inside a Resources folder without extension and
                // returns null when nothing matches, which clears the sprite.
                icon.sprite = Resources.Load<Sprite>("PlayerHUDIcons/Akira");
                break;
            case Enums.Players.Johny:
                icon.sprite = Resources.Load<Sprite>("PlayerHUDIcons/Johny");
                break;
            case Enums.Players.Ismail:
                icon.sprite = Resources.Load<Sprite>("PlayerHUDIcons/Ismail");
                break;
            case Enums.Players.Ganpat:
                icon.sprite = Resources.Load<Sprite>("PlayerHUDIcons/Ganpat");
                break;
            case Enums.Players.Ghodpade:
                icon.sprite = Resources.Load<Sprite>("PlayerHUDIcons/Ghodpade");
                break;
            // Characters without their own case get the Akira icon.
            default:
                icon.sprite = Resources.Load<Sprite>("PlayerHUDIcons/Akira");
                break;
        }
    }

    /// <summary>
    /// Toggles a 10% width change, and only when the state actually changes, so repeated calls
    /// don't stack. Enlarging 200 gives 220, and shrinking 220 gives 200 again.
    /// </summary>
    public void EnableHealthBooster(float percentage, bool val)
    {
        if(_healthBarModified != val)
        {
            // Both rects scale by the same factor, and their heights stay the same.
            extraFiller.sizeDelta = new Vector2(val ? extraFiller.sizeDelta.x*1.1f : extraFiller.sizeDelta.x/1.1f, extraFiller.sizeDelta.y);
            if(_highLightRectTr)
            {
                _highLightRectTr.sizeDelta = new Vector2(val ? _highLightRectTr.sizeDelta.x*1.1f : _highLightRectTr.sizeDelta.x/1.1f, _highLightRectTr.sizeDelta.y);
            }
            _healthBarModified = val;
        }
    }

    public void StartHealthBarShake()
    {
        if (_animator != null)
        {
            _animator.SetTrigger("Shake");
        }

    }
}
