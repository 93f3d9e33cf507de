/*
 * A row on the quest board for one step: it stores the step's name, sets its visible text and
 * toggles an optional finished marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestActionUI : MonoBehaviour {

    public GameObject FinishedSign;
    public string actionName;
    public Text actionDescription;

    private void Awake()
    {
    }

    private void Update()
    {
    
    }

    public void SetFinishedSignActive(bool isActive)
    {
        // FinishedSign is optional; if none is assigned, the call does nothing.
        if (FinishedSign != null)
        {
            FinishedSign.SetActive(isActive);
        }
    }

    public void SetName(string text)
    {
        actionName = text;
    }

    public void SetText(string text)
    {
        // actionDescription must be assigned before this is called.
        actionDescription.text = text;
    }
}
