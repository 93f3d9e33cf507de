/*
 * seba sends his talk action, stops his SebaPatrol walk and records in SaveProgress that seba was
 * found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class seba : Dialogable
{
    protected override void SendAction()
    {
        description = "str_formation_chat_" + name;
        ProgressManager.Instance.SendAction(new GameAction(name, "talk", description));
        GetComponent<SebaPatrol>().StopWalking();
        SaveProgress.FoundSeba = true;
    }
}
