// Stands in for the GUI animator plug-in (GAui, GSui, GUIAnimSystem), written from the game's calls. Nothing is
// drawn, so a move is a state change: a move in activates the object at once and marks it shown; a move out marks it
// hidden, lets the out-animation run (half a second, scaled), sends the optional move-out callback and then
// deactivates the object; a move in sends the optional move-in callback at once. eGUIMove.Children moves only the
// GAui elements below the object (the object itself stays active), SelfAndChildren both; a move in cancels a pending
// move out.
// m_AutoAnimation is kept as a switch the game sets; no element moves by itself.
using System.Collections;
using UnityEngine;

public class GUIAnimSystem
{
    public enum eGUIMove { SelfAlpha, SelfAndChildren, Children }

    static readonly GUIAnimSystem instance = new GUIAnimSystem();
    public static GUIAnimSystem Instance { get { return instance; } }

    public bool m_AutoAnimation = true;

    // The game always moves recursively: every GAui element at or below trans.
    public void MoveIn(Transform trans, bool isRecursive)
    {
        foreach (GAui element in trans.GetComponentsInChildren<GAui>(true))
            element.MoveIn();
    }

    public void MoveOut(Transform trans, bool isRecursive)
    {
        foreach (GAui element in trans.GetComponentsInChildren<GAui>(true))
            element.MoveOut();
    }
}

public class GSui : MonoBehaviour
{
    public bool m_AutoAnimation = true;
}

public class GAui : MonoBehaviour
{
    // Shown since the last move in, hidden since the last move out.
    public bool isShown;
    const float moveOutTime = 0.5f;
    // Sent (with this object's name) when a move out is over, to the target or to this object.
    public string moveOutCallback;
    public GameObject moveOutCallbackTarget;
    // Sent (with this object's name) when a move in is over, to the target or to this object.
    public string moveInCallback;
    public GameObject moveInCallbackTarget;

    int moves;

    public void MoveIn(GUIAnimSystem.eGUIMove move = GUIAnimSystem.eGUIMove.SelfAlpha)
    {
        moves++;
        isShown = true;
        if (move != GUIAnimSystem.eGUIMove.Children)
            gameObject.SetActive(true);
        if (move != GUIAnimSystem.eGUIMove.SelfAlpha)
            foreach (GAui child in Children())
                child.MoveIn();
        if (!string.IsNullOrEmpty(moveInCallback))
            (moveInCallbackTarget != null ? moveInCallbackTarget : gameObject).SendMessage(moveInCallback, name);
    }

    public void MoveOut(GUIAnimSystem.eGUIMove move = GUIAnimSystem.eGUIMove.SelfAlpha)
    {
        moves++;
        isShown = false;
        if (move != GUIAnimSystem.eGUIMove.SelfAlpha)
            foreach (GAui child in Children())
                child.MoveOut();
        if (gameObject.activeInHierarchy)
            StartCoroutine(Out(moves, move != GUIAnimSystem.eGUIMove.Children));
    }

    IEnumerator Out(int move, bool self)
    {
        yield return new WaitForSeconds(moveOutTime);
        if (move != moves)
            yield break;
        if (!string.IsNullOrEmpty(moveOutCallback))
            (moveOutCallbackTarget != null ? moveOutCallbackTarget : gameObject).SendMessage(moveOutCallback, name);
        if (self && this != null && move == moves)
            gameObject.SetActive(false);
    }

    GAui[] Children()
    {
        return System.Array.FindAll(GetComponentsInChildren<GAui>(true), element => element != this);
    }
}
