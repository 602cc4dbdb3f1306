/*
 * Recolours this button's child named "Image" on pointer down and on pointer up, passing white
 * (255, 255, 255) both times.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
//This class belongs to main menu interactable button images
public class ChangeButtonImage : MonoBehaviour ,IPointerDownHandler, IPointerUpHandler {
    GameObject buttonObj;
	
	void Start () {
	
	}
	void Update () {
	
	}
    public  void OnPointerDown(PointerEventData eventData)
    {
        changeImageColour(buttonObj, 255, 255, 255);
    }
    public  void OnPointerUp(PointerEventData eventData)
    {
        changeImageColour(buttonObj, 255, 255, 255);
    }
    void  changeImageColour(GameObject objName, float r, float g, float b) {
        // Channels arrive on a 0–255 scale and are divided by 255 into Unity's 0–1 range, so 255
        // becomes 1.0.
        Color col = new Color(r / 255.0f, g / 255.0f, b / 255.0f);
        transform.FindChild("Image").GetComponent<Image>().color = col;
    }

}
