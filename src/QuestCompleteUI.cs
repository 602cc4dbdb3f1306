/*
 * Shows a "QUEST COMPLETED" banner followed by the given text. It opens through the Animator's
 * IsOpen flag, waits the given number of seconds and then closes. The last awakened instance is
 * reachable through Instace.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class QuestCompleteUI : MonoBehaviour {

    private static QuestCompleteUI _instace = null;
    public static QuestCompleteUI Instace
    {
        get
        {
            return _instace;
        }
    }

    public Text displayText;
    void Awake()
    {
        _instace = this;
        displayText = GetComponentInChildren<Text>();
    }

    public void ShowQuestComplete(float duration, string text)
    {
        displayText.text = "QUEST COMPLETED\n"+text;
        // Each call starts a new coroutine by name, so an earlier one still running will close the
        // banner at its own time.
        StartCoroutine("DisplayQuestComplete", duration);
    }

    IEnumerator DisplayQuestComplete(float duration)
    {
        Animator anim = GetComponent<Animator>();
        if(anim)
        {
            anim.SetBool("IsOpen", true);
        }

        yield return new WaitForSeconds(duration);

        if(anim)
        {
            anim.SetBool("IsOpen", false);
        }
    }
}
