/*
 * Saves a texture as a PNG through a static Java method on Android, then raises ImageSaved. On
 * other platforms it only raises the event. SaveScreenshot reads the finished frame into an RGB
 * texture, saves it under a name built from today's date, and then destroys it.
 */
using UnityEngine;
using System.Collections;

public class SaveImageController : MonoBehaviour
{
    public delegate void OnImageSavedEventHandler();
    public OnImageSavedEventHandler ImageSaved;

    void Start()
    {
    }

    //For the Android
    public void SaveImage(Texture2D texture, string name)
    {
	if(Application.platform == RuntimePlatform.Android)
	{
	    byte[] bytes = texture.EncodeToPNG();
	    AndroidJavaClass ajc 	= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	    AndroidJavaObject currentActivity 	= ajc.GetStatic<AndroidJavaObject>("currentActivity");

	    AndroidJavaClass javaClass 	= new AndroidJavaClass("unity3d.telronia.com.unityplugin.SaveImageActivity");
	    javaClass.CallStatic<string>("SaveImageToGallery", currentActivity, name, bytes);

	    // ImageSaved fires right after the Java call returns, and its string result is not read.
	    if(null != ImageSaved)
		ImageSaved();
	}
	else
	    if(null != ImageSaved)
		ImageSaved();
    }

    IEnumerator SaveScreenshot()
    {
	// Waiting until the frame has rendered lets ReadPixels copy the finished screen.
	yield return new WaitForEndOfFrame();

	var width = Screen.width;
	var height = Screen.height;
	var tex = new Texture2D( width, height, TextureFormat.RGB24, false );
	// Read screen contents into the texture
	tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
	tex.Apply();

	SaveImage(tex,  "EUP_"+System.DateTime.Today.ToString());
	Destroy(tex);
    }
}
