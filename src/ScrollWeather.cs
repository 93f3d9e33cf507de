/*
 * Scrolls a Text sideways forever, but only when its preferred width reaches the screen resolution
 * width. A copy of the text is made a child of the original and anchored at its right edge, so
 * both move together. StartScrolling must run first, because it fills the fields that
 * ScrollRoutine reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScrollWeather : MonoBehaviour
{	
	Text text;
	Text cloneText;
	RectTransform rectTransform;
	public float scrollSpeed = 2f;
	
	//Public method used to start scrolling.
	public void StartScrolling()
	{
		text = transform.GetComponent<Text>();
		
		//Check if it needs to scroll
		//It needs to scroll if the width of the text is longer than the width of the screen
		if(text.preferredWidth >= Screen.currentResolution.width)
		{
			// The clone is made only on the first call that needs scrolling, and later calls reuse
			// it.
			if(!cloneText)
			{
				rectTransform = text.GetComponent<RectTransform>();
				
				//Create a clone of this text to scroll together forever
				cloneText = Instantiate(text);
				RectTransform cloneRectTransform = cloneText.GetComponent<RectTransform>();
				// Parenting the clone to the original makes it follow every position change the
				// routine makes.
				cloneRectTransform.SetParent(rectTransform);
				
				//Position the Clone text correctly
				cloneRectTransform.anchorMin = new Vector2(1f, 0.5f);
				
				//Align the Clone text vertically with the original
				cloneRectTransform.position = new Vector3(cloneRectTransform.position.x, rectTransform.position.y, cloneRectTransform.position.z);
				
				//Make sure we get the proper scale
				cloneRectTransform.localScale = new Vector3(1, 1, 1);
			}
			
			//Start scrolling our text
			StartCoroutine(ScrollRoutine());
		}
	}
	
	IEnumerator ScrollRoutine()
	{
		//Get the width of the text so we know how much to scroll
		float width = text.preferredWidth;
		// The starting y and z are kept each step, so only x changes.
		Vector3 startPosition = rectTransform.anchoredPosition;
		float scrollPosition = 0;
		
		//Scroll forever
		while(true)
		{
			//We use a Mod operation here to loop it back around the same amount of the width, to make sure our second copy of text is the same distance away
			rectTransform.anchoredPosition = new Vector3(-scrollPosition % width, startPosition.y, startPosition.z);	
			
			//increase scrollPosition by how much we want to scroll based on deltaTime
			scrollPosition += scrollSpeed * 5f * Time.deltaTime;
			
			//Wait on a fixed update so we have smooth movement
			yield return new WaitForFixedUpdate();
		}
	}
}
