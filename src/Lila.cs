/*
 * lila sends her talk action, and from quest 7 on she also gives the atomizer on every talk. The
 * quest-1 check only prints.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class lila : Dialogable
{
	protected override void SendAction()
	{
		description = "str_formation_chat_" + name;
		ProgressManager.Instance.SendAction(new GameAction(name, "talk", description));
        Debug.Log(name);

        if (ProgressManager.Instance.CurrentQuest.id >= 7)
        {
            player.GiveItem("atomizer");
        }

        if (SaveProgress.GetCompletedQuestById(1))
        {
            print("termine");
        }

	}
}
