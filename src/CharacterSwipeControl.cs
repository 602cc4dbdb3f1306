using UnityEngine;
using System.Collections.Generic;
//This class belongs to Main menu scene's swipe functionality 
 

public class CharacterSwipeControl : MonoBehaviour
{
    Dictionary<int, Vector3> touchPositions = new Dictionary<int, Vector3>();
    
    private Vector3 fp;
    private Vector3 lp;
    private float dragDistance;

    // Use this for initialization
    void Start()
    {
        // Integer math: at 1080 px high, 1080*10/100 = 108 px must be crossed on either axis
        // before a touch counts as a swipe.
        dragDistance = (Screen.height * 10) / 100; //dragDistance is 10% height of the screen
        Debug.Log("width and height "+Screen.width+Screen.height);
    }

    // Update is called once per frame
    void Update()
    {
        foreach (Touch touch in Input.touches)//for each touch
        {
            if (touch.phase == TouchPhase.Began)//if touch just began, store initial touch position 
            {
                touchPositions[touch.fingerId] = touch.position;
            }
			if (touch.phase == TouchPhase.Ended)//if touch  was lifted store last touch position
			{
				// The start point is where the lifted finger began.
				fp = touchPositions[touch.fingerId];
				lp = touch.position;//the swipe is valid if touch made was within screen half
				
				
				// Both ends must lie in the left half for player 1; a touch crossing the middle
				// matches neither side.
				if (fp.x < Screen.width/2f && lp.x < Screen.width/2f)
				{
					
					if ( Mathf.Abs(lp.x - fp.x)>dragDistance||Mathf.Abs(lp.y - fp.y)>dragDistance)
					{
						// Only mostly horizontal swipes are reported; equal movement on both axes
						// counts as neither.
						if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y-fp.y)) //swip made along x direction notalong y
						{
							Debug.Log("char sel pos player 1 "+lp.x+fp.x);
							
							if (lp.x > fp.x) //right swipe
							{
								Debug.Log("Right Swipe");
							}
                            else
							{//left swipe
								Debug.Log("Left Swipe");
								
							}
                            
						}
					}
				}
				
				
				
				
				
				
				//for the second player use same logic
				if (fp.x > Screen.width/2f && lp.x > Screen.width/2f)
				{
					
					if ( Mathf.Abs(lp.x - fp.x)>dragDistance||Mathf.Abs(lp.y - fp.y)>dragDistance)
					{
						if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y-fp.y))
						{
							Debug.Log("char sel pos player 2 "+lp.x+fp.x);
							
							if (lp.x > fp.x)
							{
								Debug.Log("player2 Right Swipe");
								
							}
                            else
                            {//Player2 swips left
                                Debug.Log("player2 Left Swipe");
                                
                            }
                            
                        }
					}
				}

				touchPositions.Remove(touch.fingerId);
			}
        }
    }
}
