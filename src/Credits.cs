/*
 * Scrolls credits text up a UI Text element. The text comes from a text asset at start, and it
 * loops back below its starting point once it rises too far.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Credits.
/// </summary>
public class Credits : MonoBehaviour
{
        /// <summary>
        /// The Credit.
        /// </summary>
        [SerializeField]
        public TextAsset m_CreditsTextFile;
        /// <summary>
        /// The Credit display.
        /// </summary>
        [SerializeField]
        public Text m_CreditsDisplay;

    RectTransform _rectTransform;

    Vector3 basePos;

    public float speed = 0.1f;
        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {

            if (m_CreditsTextFile.text != null)
            {
                m_CreditsDisplay.text = m_CreditsTextFile.text;
            }
            // The start position is captured after the text is set and before any Update moves it.
            // Both the loop and OnDisable reset against it.
            basePos = m_CreditsDisplay.rectTransform.anchoredPosition;
            Debug.Log("basepos" + basePos);
        }

    void Update()
    {
        // The step is per frame, not per second, so the scroll speed follows the frame rate.
        m_CreditsDisplay.rectTransform.anchoredPosition += new Vector2(0, speed);
        if (m_CreditsDisplay.rectTransform.anchoredPosition.y > 900.0)
        {
            // Past y = 900 the text restarts 300 units below its start. With a start y of 0 and
            // speed 0.1, that takes about 9000 frames, after which y becomes -300.
            m_CreditsDisplay.rectTransform.anchoredPosition = basePos - new Vector3(0, 300, 0);
        }

    }

    void OnDisable()
    {
        // Returns the text to its start so it begins from there when enabled again.
        m_CreditsDisplay.rectTransform.anchoredPosition = basePos;
    }
}
