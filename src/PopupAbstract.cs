/*
 * Base for timed popups. On Start it animates itself in through its GAui component and animates
 * out four seconds later. Closing is reported through the ClosedPopUp delegate, which PopupManager
 * uses to destroy the popup and let the next one show.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class PopupAbstract : MonoBehaviour
{
    public GameObject blockUI;
	protected string message;
	protected Text messageText;
    /// <summary>
    /// Raises ClosedPopUp with this popup; nothing happens when no handler is attached.
    /// </summary>
    public virtual void OnCloseButton()
    {
        if (ClosedPopUp != null)
        {
            ClosedPopUp(this);
        }
    }
    protected bool isClosable;
    protected Coroutine waitForExitRoutine;

    public abstract void SetMessage(string message);
    
    public OnCloseEventHandler ClosedPopUp;
    
    public delegate void OnCloseEventHandler(PopupAbstract popup);

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(MoveIn());
        StartCoroutine(Close());
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Only plays the move-out animation; it does not raise ClosedPopUp.
    /// </summary>
    protected IEnumerator Close()
    {
        yield return new WaitForSeconds(4.0f);
        StartCoroutine(MoveOut());
    }

    public void LockUI(bool isLocked)
    {
        // Shows or hides the blockUI object.
        blockUI.SetActive(isLocked);
    }

    public IEnumerator MoveIn()
    {
        
        yield return new WaitForSeconds(0f);
        GetComponent<GAui>().MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
       
    }
    public IEnumerator MoveOut()
    {

        yield return new WaitForSeconds(0f);
        GetComponent<GAui>().MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
        Debug.Log("moveout");
    }

    public virtual void OnCloseTimeUp(string message)
    {
        Debug.Log("llego");
        OnCloseButton();
    }

}
