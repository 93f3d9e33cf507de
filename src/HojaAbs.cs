/*
 * Base for a notebook page that can report itself loaded and capture its own on-screen area as PNG
 * bytes. TakeScreenShot waits for the end of the frame, reads the page's rectangle from the screen
 * into a texture, stores the encoded PNG in Pic and then hides the page. Pic stays null until a
 * capture has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Runtime.CompilerServices;

public abstract class HojaAbs : MonoBehaviour
{
    public delegate void OnLoadPageEventHandler(HojaAbs h);
    public event OnLoadPageEventHandler PageLoaded;

    private bool unlocked;

    private int pageNum;
    private Text pageText;
    private byte[] pic;

    private RectTransform rectT;
    private int width;
    private int height;

    public bool Hide()
    {
        gameObject.SetActive(false);
        return gameObject.active;
    }

    public bool Show()
    {
        gameObject.SetActive(true);
        return gameObject.active;
    }

    public abstract void Start();
    public abstract void Update();

    //Getters y Setters

    public Text PageText
    {
        get { return pageText; }
        set { pageText = value; }
    }

    public bool Unlocked
    {
        get { return unlocked; }
        set { unlocked = value; }
    }

    public int PageNum
    {
        set { pageNum = value; }
        get {return pageNum;}
    }

    public byte[] Pic
    {
        get 
        {
            return this.pic;
        }
    }

    public virtual void OnPageLoaded()
    {
        if (PageLoaded != null)
        {
            PageLoaded(this);
        }
    }

    public void LoadPage()
    {
        OnPageLoaded();
    }

    public void TakeScreenShot()
    {
        StartCoroutine(TakeScreenShotCoroutine());
    }

    IEnumerator TakeScreenShotCoroutine()
    {

        // Reading before the frame is fully rendered would capture an incomplete screen.
        yield return new WaitForEndOfFrame();

        rectT = transform.GetComponent<RectTransform>();

        int width = Convert.ToInt32(rectT.rect.width);
        int height = Convert.ToInt32(rectT.rect.height);

        // The page's lower-left corner on the screen: an overlay canvas's world positions are pixels.
        Vector2 temp = rectT.transform.position;

        // rect.x and rect.y are the offsets of the lower-left corner from the pivot. Example: a
        // 400 by 300 page with a centred pivot at (500, 400) gives rect.x -200 and rect.y -150, so
        // the capture starts at (300, 250).
        float startX = temp.x + rectT.rect.x;
        float startY = temp.y + rectT.rect.y;

        Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);

        tex.ReadPixels(new Rect(startX, startY, width, height), 0, 0);

        tex.Apply();

        pic = tex.EncodeToPNG();
        Destroy(tex);

        Hide();
    }
}
