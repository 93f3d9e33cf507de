/*
 * Shows a page picture full screen: on touch it copies the sprite of the "pic" child into the
 * scene's FullscreenPic image, then enables that image and its container.
 */
using UnityEngine;
using UnityEngine.UI;

public class HojaDatosFosil : HojaAbs
{
    public override void Start()
    {
    }

    public override void Update()
    {

    }

    public void OnPicTouched()
    {
        GameObject.Find("FullscreenPic").GetComponent<Image>().enabled = true;
        GameObject.Find("FullscreenPic").GetComponent<Image>().sprite = transform.Find("pic").GetComponent<Image>().sprite;
        GameObject.Find("FullscreenPicContainer").GetComponent<Image>().enabled = true;
    }
}
