/*
 * Controls the credits panel. A static instance lets other code open it, a child button named
 * Close hides it, and IsCreditsActive records whether it is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen : MonoBehaviour {

    GameObject _creditsObj;
	
	void Awake()
	{
        _instance = this;
		Button[] buttons = this.GetComponentsInChildren<Button>(true);
		foreach(var button in buttons)
		{
			var temp_button = button;
			// Every child button, inactive ones included, gets a listener that passes its own
			// button to OnClick.
			button.onClick.AddListener(()=>OnClick(temp_button));
		}

        _creditsObj = GlobalHelper.FindChildGameObject(transform, "CreditsObj", true);
	}

	void Update ()
	{
		
	}
	
	public void OnClick(Button button)
	{
		switch (button.name)
		{
			case "Close":
                EnableScreen(false);
				break;
		}
	}

	public void EnableScreen(bool val)
	{
        IsCreditsActive = val;
		_creditsObj.SetActive(val);
	}

	private static CreditsScreen _instance = null;
	
	public static CreditsScreen Instance 
	{
		get 
		{ 
			return  _instance; 
		}
	}

    public bool IsCreditsActive
    {
        get;
        set;
    }
}
