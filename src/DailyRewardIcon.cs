using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static Privador.GameConsts.Enums;

public class DailyRewardIcon : MonoBehaviour {
	public Sprite off;
	public Sprite normal;

	// Change the appearance of the reward icon
	public void HighLight(bool val){

		// Hightlight the Icon Background
		{
			Color tempColor = GetComponent<Image> ().color;
			tempColor.a = (val == true) ? 1.0f : 0.47058824f;
			GetComponent<Image> ().color = tempColor;
		}

		// Hightlight the Icon and Other Images Background
		{
			// Includes inactive children. The list also contains this object's own Image, so it is
			// set twice.
			var imageList = new List<Image>(this.GetComponentsInChildren<Image>(true));
			
			// Proceed thru each child object.
			foreach( var img in imageList )
			{
				Color tempColor = img.color;
				tempColor.a = (val == true) ? 1.0f : 0.47058824f;
				img.color = tempColor;
			}		
		}

		// Hightlight the Text
		{
			var textList = new List<Text>(this.GetComponentsInChildren<Text>(true));
			
			// Proceed thru each child object.
			foreach( var txt in textList )
			{
				Color tempColor = txt.color;
				tempColor.a = (val == true) ? 1.0f : 0.47058824f;
				txt.color = tempColor;
			}		
		}

	}

}
