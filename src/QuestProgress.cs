/*
 * Drives the on-screen quest board for ProgressManager's current quest. SetQuest builds one row
 * for each action of the first milestone by cloning a template, marks finished rows, and
 * subscribes to the actions that are not finished. When an action completes, OnActionCompleted
 * ticks its row and sets doOpenBoard. LateUpdate then opens the board once no dialog is active,
 * playing the completion sound if it was deferred. ClearQuest destroys the rows and removes the
 * subscriptions; it runs on OnDestroy and before each new quest is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuestProgress : MonoBehaviour
{
    public Text name;
    public GameObject actionTemplate;
    private Quest currentQuest;
    private QuestActionUI[] actions;
    public GAui questCallButton;
    public bool buttonAvailable;
    /// <summary>
    /// Set when an action finishes. LateUpdate acts on it by opening the board once no dialog is
    /// running.
    /// </summary>
    public bool doOpenBoard;
    /// <summary>
    /// Records a completion that happened while the board was closed, so its sound plays when the
    /// board opens instead.
    /// </summary>
    public bool actionCompleted;
    /// <summary>
    /// Starts as true, so the panel counts as open until CloseQuestPanel runs.
    /// </summary>
    public bool questBoardOpened = true;

	// Use this for initialization
	void Awake ()
    {
        SetQuest(ProgressManager.Instance.CurrentQuest);

        // Turns off m_AutoAnimation on the GSui component of the object named GSui_Object.
        GameObject.Find("GSui_Object").GetComponent<GSui>().m_AutoAnimation = false;

    }
	
	// Update is called once per frame
	void LateUpdate ()
    {
       
        // Nothing happens while a dialog is active; doOpenBoard is kept and handled on a later
        // frame.
        if (!GameDialogManager.Instance.active)
        {
            if (doOpenBoard)
            {
                OpenQuestPanel();

                // The deferred sound plays here even if OpenQuestPanel did not open the board.
                // doOpenBoard is cleared only when the board actually opens.
                if (actionCompleted)
                {
                    FXManager.Instance.Play(FXManager.SFX.TAREA_COMPLETA, false, 0.5f);
                    actionCompleted = false;
                }
            }  
           
        }
    }

    void Start()
    {
        MovInQuestCallButton();
    }

    IEnumerator LateLoadQuest()
    {    

        yield return new WaitForSeconds(0);
    }

    public void ClearQuest()
    {
        if (actions != null)
        {
            foreach (QuestActionUI action in actions)
            {
                Destroy(action.gameObject);
            }
        }
        // SetQuest subscribed only to the first milestone's actions, so only those are
        // unsubscribed.
        if (currentQuest != null)
            foreach (GameAction action in currentQuest.Milestones[0].actions)
                action.ActionCompleted -= OnActionCompleted;
    }

    void OnDestroy()
    {
        ClearQuest();
    }

    public void SetQuest(Quest q)
    {
        if (q != null)
        {
            // Old rows and subscriptions are removed before the new quest's rows are built.
            ClearQuest();
            
            // The template is enabled so its clones start active. It is disabled again after the
            // loop so the template itself stays hidden.
            actionTemplate.SetActive(true);
            name.text = q.Name.ToUpper();
            currentQuest = q;

            GameAction[] questActions = q.Milestones[0].actions;

            actions = new QuestActionUI[questActions.Length];

            for (int i = 0; i < questActions.Length; i++)
            {
                GameObject tempGo = Instantiate(actionTemplate, actionTemplate.transform.localPosition, Quaternion.identity);
                tempGo.transform.SetParent(transform);
                // Rows are stacked 80 units apart below the template: row 0 sits at the template's
                // y, and row 2 at y minus 160.
                tempGo.transform.localPosition = new Vector3(actionTemplate.transform.localPosition.x, actionTemplate.transform.localPosition.y - (i * 80), actionTemplate.transform.localPosition.z);
                tempGo.transform.localScale = new Vector3(1, 1, 1);
                actions[i] = tempGo.GetComponent<QuestActionUI>();
                actions[i].SetName(questActions[i].name);
                actions[i].SetText(questActions[i].description.ToUpper());

                // Only unfinished actions get a handler; finished ones just show the finished
                // sign.
                if (!questActions[i].Done)
                {
                    actions[i].SetFinishedSignActive(false);
                    questActions[i].ActionCompleted += OnActionCompleted;
                }
                else
                {
                    actions[i].SetFinishedSignActive(true);
                }
            }
            actionTemplate.SetActive(false);

            buttonAvailable = true;
            
        }
        // Runs even for a null quest, redrawing the button with the current value of
        // buttonAvailable.
        SetAvailableButtonGraphic(buttonAvailable);

    }

    public void OnActionCompleted(GameAction action)
    {
        foreach (QuestActionUI a in actions)
        {
            // Rows are matched by action name, so every row that shares the name is ticked, and
            // the handler is removed once the action reports.
            if (a.actionName == action.name)
            {
                action.ActionCompleted -= OnActionCompleted;
                a.SetFinishedSignActive(true);
                doOpenBoard = true;
                // With the board open, the sound plays now. Otherwise it waits until LateUpdate
                // opens the board.
                if (questBoardOpened)
                    FXManager.Instance.Play(FXManager.SFX.TAREA_COMPLETA, false, 0.5f);
                else
                    actionCompleted = true;
                
            }
        }
    }

    public void OpenQuestPanel()
    {
        // Opens only when the board is closed and the button is available. The coroutine starts
        // the GAui move-in after a zero-second wait.
        if (!questBoardOpened && buttonAvailable)
        {
            // Unity's overloaded comparison makes this false once the component is destroyed, so
            // no coroutine starts on a destroyed object.
            if (this != null)
            {
                StartCoroutine(MoveInQuest());
                questBoardOpened = true;
                doOpenBoard = false;
            }
        }
    }

    public void CloseQuestPanel()
    {
        if (questBoardOpened)
        {
            if (this != null)
            {
                StartCoroutine(MoveOutQuest());
                questBoardOpened = false;
            }
        }
    }

    public void MovInQuestCallButton()
    {
        GUIAnimSystem.Instance.MoveIn(questCallButton.transform, true);
    }

    public IEnumerator MoveInQuest()
    {
        yield return new WaitForSeconds(0);

        GetComponent<GAui>().MoveIn(GUIAnimSystem.eGUIMove.Children);
    }

    public IEnumerator MoveOutQuest()
    {
        yield return new WaitForSeconds(0);

        GetComponent<GAui>().MoveOut(GUIAnimSystem.eGUIMove.Children);
    }

    public void OnQuestLoaded()
    {
        // Reloads the board from ProgressManager.Instance.CurrentQuest, just as Awake does.
        SetQuest(ProgressManager.Instance.CurrentQuest);
    }

    public void SetAvailableButtonGraphic(bool isAvailable)
    {
        Color tempColor = questCallButton.transform.GetComponent<Image>().color;

        // An available button is drawn fully opaque and an unavailable one at half alpha; the
        // other color channels are kept.
        float tempAlpha = isAvailable ? 1.0f : 0.5f;

        tempColor.a = tempAlpha;

        questCallButton.transform.GetComponent<Image>().color = tempColor;
    }
}
