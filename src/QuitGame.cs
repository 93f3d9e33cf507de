/*
 * Toggles a quit confirmation panel. The first Quit call fades the panel in, the next fades it
 * out, and ConfirmQuit plays a tap and closes the application. tweening blocks Quit during the
 * 0.8-second animations, and quitAvailable records whether the panel is hidden.
 */
using UnityEngine;
using System.Collections;

public class QuitGame : MonoBehaviour
{
    public GAui confirmButtons;
    private bool tweening = false;
    private bool quitAvailable = true;

    void Awake()
    {
        // The panel starts hidden so that InGraphic's SetActive and MoveIn can reveal it.
        confirmButtons.gameObject.SetActive(false);
    }

    public void Quit()
    {
        if (tweening)
        {
            return;
        }
        if (quitAvailable)
        {
            StartCoroutine(InGraphic(confirmButtons));
        }
        else
        {
            CancelQuit();
        }
    }

    public void ConfirmQuit()
    {
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
        Application.Quit();
    }

    public void CancelQuit()
    {
        StartCoroutine(OutGraphic(confirmButtons));
    }


    IEnumerator InGraphic(GAui ob)
    {
        yield return new WaitForSeconds(0);
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
        tweening = true;
        confirmButtons.gameObject.SetActive(true);
        ob.MoveIn(GUIAnimSystem.eGUIMove.SelfAlpha);
        // quitAvailable flips as soon as the tween starts, but tweening stays true for 0.8
        // seconds, so a second Quit before then is ignored.
        quitAvailable = false;
        yield return new WaitForSeconds(0.8f);
        tweening = false;
    }

    IEnumerator OutGraphic(GAui ob)
    {
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
        tweening = true;
        ob.MoveOut(GUIAnimSystem.eGUIMove.SelfAlpha);
        yield return new WaitForSeconds(0.8f);
        quitAvailable = true;
        tweening = false;
    }
}
