/*
 * Caches the Text of its "Val" child in Awake and sets that text when asked.
 */
using UnityEngine;

using UnityEngine.UI;

public class PlayerPropery : MonoBehaviour {

    private Text _valText;
    void Awake()
    {
        _valText = GlobalHelper.FindChildGameObject(transform, "Val").GetComponent<Text>();
    }

    public void SetPropertyVal(string val)
    {
        _valText.text = val;
    }
}
