/*
 * Letterboxes or pillarboxes the camera once at start so its viewport keeps a 16:9 shape centred
 * in the window.
 */
using UnityEngine;

public class ControllingCameraAspect : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        float targetaspect = 16f / 9f;
        float windowaspect = (float)Screen.width / (float)Screen.height;
        // Below 1 the window is narrower than 16:9: a 4:3 window gives 0.75, so the view is 75%
        // tall with bars of 12.5% above and below.
        float scaleheight = windowaspect / targetaspect;
        Camera cam = GetComponent<Camera>();
 
        if (scaleheight < 1.0f)
        {  
                Rect rect = cam.rect;
 
                rect.width = 1.0f;
                rect.height = scaleheight;
                rect.x = 0;
                rect.y = (1.0f - scaleheight) / 2.0f;
 
                cam.rect = rect;
        }
        else // add pillarbox
        {
                 float scalewidth = 1.0f / scaleheight;
 
                 Rect rect = cam.rect;
 
                 rect.width = scalewidth;
                 rect.height = 1.0f;
                 rect.x = (1.0f - scalewidth) / 2.0f;
                 rect.y = 0;
 
                 cam.rect = rect;
        }
	}
}
