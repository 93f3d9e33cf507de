/*
 * dra_alana asks whether to quit to the world map when reached and stops her patrol. She takes the
 * yes/no reply through GameDialogManager's OnQuestionOver event: yes stops every sound and loads
 * the world map, and no closes the dialog. At Start, if quest 1 is already complete, she gives the
 * small brush after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class dra_alana : Dialogable
{
    protected override void Start()
    {
        base.Start();
        Quest quest = ProgressManager.Instance.CurrentQuest;
        if (quest != null) {
            if (quest.id == 1 && quest.CheckQuestCompleted())
            {
                StartCoroutine(GiveSmallBrush());
            }
        }
    }

    protected override void SendAction()
    {
        description = "str_quit_to_world_map";

        ProgressManager.Instance.SendAction(new GameAction(name, "talk", description));
        // The handler is added once however often she is talked to; the answer ends it.
        GameDialogManager.Instance.OnQuestionOver -= OnQuestionAnswered;
        GameDialogManager.Instance.OnQuestionOver += OnQuestionAnswered;

        GetComponent<AlanaPatrol>().StopWalking();
    }

    public void OnQuestionAnswered(bool answer)
    {
        if (answer)
        {
            // Without a SceneLoader object, a yes answer does nothing.
            if (GameObject.Find("SceneLoader"))
            {
                SoundManager.Instance.StopAllLoopingSounds();
                SoundManager.Instance.StopAllPoolSounds();
                GameDialogManager.Instance.OnQuestionOver -= OnQuestionAnswered;
                GameObject.Find("SceneLoader").GetComponent<SceneLoader>().ChangeSceneByName(SceneLoader.Scenes.WorldMap);
            }
        }
        else {
            GameDialogManager.Instance.DeactivateContent();
        }
    }

    IEnumerator GiveSmallBrush() {
        // WaitForSeconds uses scaled time, so the gift waits while Time.timeScale is zero.
        yield return new WaitForSeconds(1.0f);
        player.GiveItem("smallbrush");
    }
}
