/*
 * sol sends a talk action whose dialog key gains _win_quest once quest 8 is saved as completed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class sol : Dialogable
{
	protected override void SendAction()
	{
        
		description = "str_formation_chat_" + name;
        if (SaveProgress.GetCompletedQuestById(8))
        {
            description = "str_formation_chat_" + name + "_win_quest";
        }
		ProgressManager.Instance.SendAction(new GameAction(name, "talk", description));
		Debug.Log(name);
	}
}
