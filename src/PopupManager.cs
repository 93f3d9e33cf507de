/*
 * Shows quest popups one at a time. AddPopup builds a popup from a prefab, parents it to the
 * object tagged "Canvas" and queues it inactive. Update activates the head of the queue whenever
 * no popup is current. RemovePopup, reached through the popup's ClosedPopUp, destroys the current
 * popup so the next can appear. Update also watches for a double press of the back key to quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
public class PopupManager : MonoBehaviour
{
    private static PopupManager instance = null;
    public enum PopupType
    {
        PRIMARY_QUEST, SIDE_QUEST
    }
    
    /// <summary>
    /// On first use this is created from the Resources prefab "Prefabs/Managers/PopupManager" and
    /// kept across scene loads.
    /// </summary>
    public static PopupManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject managerObject = Instantiate(Resources.Load("Prefabs/Managers/PopupManager")) as GameObject;
                
                instance = managerObject.GetComponent<PopupManager>();
                instance.name = "PopupManager";
                DontDestroyOnLoad(managerObject);
            }
            return instance;
        }
    }

	
    private Queue<PopupAbstract> popupsQueue = new Queue<PopupAbstract>();
    public GameObject popupPrimaryPrefab;
    public GameObject popupSidePrefab;
	

    private PopupAbstract currentPopup;
    

    public void AddPopup(PopupType type, string message)
    {	
		GameObject canvas=GameObject.FindGameObjectWithTag("Canvas");
		GameObject popup=null;
        switch (type)
        {
            case PopupType.PRIMARY_QUEST:
            	popup = Instantiate<GameObject>(popupPrimaryPrefab, popupPrimaryPrefab.transform.position, Quaternion.identity);
                break;
            case PopupType.SIDE_QUEST:
            	popup =  Instantiate<GameObject>(popupSidePrefab, popupPrimaryPrefab.transform.position, Quaternion.identity);
                break;
        }
		 
		// Without a tagged canvas, the popup is not queued.
		if (popup != null&&canvas!=null){
			Debug.Log("popup no es null");
			popup.GetComponent<PopupAbstract>().SetMessage(message);
			popup.transform.SetParent(canvas.transform);       
			popup.transform.localPosition = new Vector3(0, 0, 0);
			// The 1.5 scale is relative to the canvas it was just parented to.
			popup.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
	        AddPopup(popup.GetComponent<PopupAbstract>());
		}
       
    }

    private void AddPopup(PopupAbstract popup)
    {
        popupsQueue.Enqueue(popup);
        // Removing the handler before adding it means a popup queued twice still gets only one
        // handler.
        popup.ClosedPopUp -= RemovePopup;
        popup.ClosedPopUp += RemovePopup;
        popup.gameObject.SetActive(false);
    }

    public void RemovePopup(PopupAbstract popup)
    {
        // Ignores calls for any popup other than the one on screen.
        if (currentPopup != null && currentPopup == popup)
        {
            popup.ClosedPopUp -= RemovePopup;
            Debug.Log("Destroyed " + popup.gameObject);
            Destroy(popup.gameObject);
            currentPopup = null;
        }
    }

    
    // Update is called once per frame
    void Update()
    {
        if (popupsQueue.Count > 0  &&  currentPopup == null)
        {
            currentPopup = popupsQueue.Dequeue();
            currentPopup.gameObject.SetActive(true);
        }

		CheckAppQuit();

    }
	
	public void CloseQuestPanel(){
		StartCoroutine(MoveOutQuest());
	}
	
	public IEnumerator MoveInQuest()
    {
        
        yield return new WaitForSeconds(0f);
        GetComponent<GAui>().MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
       
    }
    public IEnumerator MoveOutQuest()
    {

        yield return new WaitForSeconds(0f);
        GetComponent<GAui>().MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);

    }


	//press BACK BUTTON two times to close the app
	private float m_QuitTimeMargin = 1.0f;
	private float m_FirstQuitPressed;
	
	/// <summary>
	/// A first Escape stores the time and shows a toast; a second Escape within m_QuitTimeMargin (1
	/// second) quits. Example: a first press at 10.0 s followed by one at 10.6 s quits, but by 11.2
	/// s the stored time has already been cleared, so that press starts over.
	/// </summary>
	void CheckAppQuit()
	{		
		if( Input.GetKeyDown(KeyCode.Escape) ){
			
			// Zero means no first press is pending.
			if( m_FirstQuitPressed == 0.0f ){
				m_FirstQuitPressed  = Time.time;
				ToastMessageScript.MakeToast( "presione ATRÁS otra vez para salir" );
			}else if( Time.time < m_FirstQuitPressed + m_QuitTimeMargin ){
				Application.Quit();
			}
			
		}
		
		if ( Time.time > m_FirstQuitPressed + m_QuitTimeMargin ) {
			m_FirstQuitPressed = 0;
		}		
		
	}
}
