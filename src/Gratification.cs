using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Feedback of the menu and fight scenes: the big centre text, counting labels and health bars.
/// </summary>
public class Gratification : SingleTon<Gratification>
{
    public Text centreText;

    /// <summary>
    /// Shows text in the centre of the screen and ends after duration.
    /// </summary>
    public IEnumerator LevelUpText(string text, float duration = 1.5f)
    {
        Debug.Log("[Gratification] " + text);
        if (centreText)
        {
            centreText.text = text;
            centreText.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(duration);
        if (centreText)
        {
            centreText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts the label from from to to, step a frame (at least 1), up or down.
    /// </summary>
    public IEnumerator ScoreTicker(int from, int to, Text label, int step)
    {
        step = Mathf.Max(1, step);
        int value = from;
        while (value != to)
        {
            value = (int)Mathf.MoveTowards(value, to, step);
            label.text = value.ToString();
            yield return null;
        }
        label.text = to.ToString();
    }

    /// <summary>
    /// Moves the bar by damage / maxHealth at once and lets the background fill follow; a negative
    /// damage refills.
    /// </summary>
    public IEnumerator UpdatePlayerHealth(int damage, Image filler, Image bgFill, int maxHealth)
    {
        filler.fillAmount = Mathf.Clamp01(filler.fillAmount - (float)damage / maxHealth);
        while (!Mathf.Approximately(bgFill.fillAmount, filler.fillAmount))
        {
            bgFill.fillAmount = Mathf.MoveTowards(bgFill.fillAmount, filler.fillAmount, Time.deltaTime);
            yield return null;
        }
    }
}
