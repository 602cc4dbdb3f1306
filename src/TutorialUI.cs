/*
 * Shows tutorial messages in a text box with a background image and an animator-driven pop. The
 * last instance to run Awake becomes the static Instance. For non-empty text, PopMessage sets the
 * animator's IsOpen and GameManager.Instance.IsTutorialMessageBeingDisplayed for the duration,
 * then clears both.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Privador;
public class TutorialUI : MonoBehaviour
{
    private static TutorialUI _instance = null;
    public static TutorialUI Instance
    {
        get { return _instance; }
    }
    public Text tutorialText;
    private Animator _animator;
    private Image _bgImage;
    private void Awake()
    {
        _instance = this;
        _bgImage = GetComponent<Image>();
        if (!tutorialText)
        {
            tutorialText = GetComponentInChildren<Text>();
        }
        _animator = GetComponentInChildren<Animator>();
    }

    public void SetTutorialText(string text, Color color)
    {
        if (tutorialText)
        {
            tutorialText.text = text;
            tutorialText.color = color;
        }
        if (_bgImage)
        {
            // Empty or null text hides the background and starts no pop, so a running pop still
            // finishes its timer.
            _bgImage.enabled = !string.IsNullOrEmpty(text);
        }
        // Without an Image component on this object no pop is ever started.
        if (_bgImage && _bgImage.enabled)
        {
            // Started by name with a two-second duration; each non-empty message starts its own
            // pop, and the pop of an earlier message stops.
            StopCoroutine("PopMessage");
            StartCoroutine("PopMessage", 2f);
        }
    }
    IEnumerator PopMessage(float duration)
    {
        if (_animator)
        {
            _animator.SetBool("IsOpen", true);
        }
        GameManager.Instance.IsTutorialMessageBeingDisplayed = true;
        yield return new WaitForSeconds(duration);
        if (_animator)
        {
            _animator.SetBool("IsOpen", false);
        }
        GameManager.Instance.IsTutorialMessageBeingDisplayed = false;
    }

}
