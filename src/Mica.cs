/*
 * mica uses a _win_quest dialog key once quest 9 is saved as completed and the plain key before
 * that, then sends the talk action.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class mica : Dialogable
{
    protected override void SendAction()
    {
        description = "str_formation_chat_" + name;

        if ( SaveProgress.GetCompletedQuestById(9))
        {
            Debug.Log(SaveProgress.GetCompletedQuestById(9));
            description = "str_formation_chat_" + name + "_win_quest";
        }

        ProgressManager.Instance.SendAction(new GameAction(name, "talk", description));
    }
}
