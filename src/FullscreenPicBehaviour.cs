/*
 * Manages a download button for the fullscreen picture. It shows the button with a three-second
 * tooltip when saving is enabled and hides it when disabled. On press it copies the current
 * fullscreen sprite into a new texture for SaveImageController.
 */
using UnityEngine;
using System.Collections;

public class FullscreenPicBehaviour : MonoBehaviour
{

    public SaveImageController saveImageController;

    LibretaBookController lbc;

    public GameObject saveButton;
    private GAui saveTooltip;
    private Coroutine showTooltipRoutine;

    void Start()
    {
        lbc = GameObject.Find("LibretaBookController").GetComponent<LibretaBookController>();
    }
    void Update()
    {
        // Found lazily by name and hidden right away, until something enables it.
        if (saveButton == null)
        {
            saveButton = GameObject.Find("DownloadImage");
            saveButton.SetActive(false);
        }
    }

    public void OnPicSaverDisabled()
    {
        if(showTooltipRoutine != null)
        {
            // Stopping the routine keeps a pending MoveOut from running after the button is
            // hidden.
            StopCoroutine(showTooltipRoutine);
        }
        saveButton.SetActive(false);
    }

    public void OnPicSaverEnabled()
    {
        saveButton.SetActive(true);
        saveTooltip = saveButton.transform.Find("tooltipDownload").GetComponent<GAui>();
        showTooltipRoutine = StartCoroutine(ShowTooltipByTime(3));

    }

    IEnumerator ShowTooltipByTime(float time)
    {
        GUIAnimSystem.Instance.MoveIn(saveTooltip.transform, true);
        yield return new WaitForSeconds(time);
        GUIAnimSystem.Instance.MoveOut(saveTooltip.transform, true);
    }

    public void SaveImage()
    {
        Debug.Log("On Save Image pressed");

        Sprite s = lbc.GetFullscreenPageSprite();
        print (s);
        var tex = new Texture2D((int)s.rect.width, (int)s.rect.height);
        // Copies only the sprite's rectangle, which matters for sprites packed into a larger
        // texture; GetPixels requires the texture to be readable.
        var pixels = s.texture.GetPixels((int)s.rect.x, (int)s.rect.y, (int)s.rect.width, (int)s.rect.height);

        tex.SetPixels(pixels);
        tex.Apply();

        saveImageController.SaveImage(tex, s.name);

        Debug.Log("On Save Image over");
    }
}
