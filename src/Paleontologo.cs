/*
 * The paleontologist drives the big-brush permit and later the thief suspect. An earlier
 * paleontologo talk plus a big brush in the inventory enables digging, saves the permit and sends
 * a bigbrushpickup action. An earlier talk without the brush gives a _fail key. A completed quest
 * 5 overrides the key, and from quest 12 a second talk naming a suspect follows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Paleontologo : Dialogable
{
	private string _name;

    protected override void Start()
    {
        base.Start();
        _name = name.ToLower();
        CheckDigPermit();
    }

    void CheckDigPermit()
    {
        if (!player.HasItem("bigbrush") || !SaveProgress.GetPermit("bigbrush") ) 
        { 
            player.AllowedToDig = false;
        }
        Debug.Log("allowed to dig " + player.AllowedToDig);
    }

	protected override void SendAction()
	{
        
            bool hasItem = player.Inventory.ContainsKey("bigbrush");
            // If no earlier talk is recorded, neither branch runs and description keeps whatever
            // value it already held.
            if (ProgressManager.Instance.CurrentQuest.IsActionCompleted(new GameAction(_name, "talk", string.Empty)) && hasItem)
            {
                description = "str_formation_chat_" + _name + "_win";
                player.AllowedToDig = true;
                SaveProgress.SavePermit("bigbrush");

                ProgressManager.Instance.SendAction(new GameAction("bigbrushpickup", "pickup", string.Empty));

            }
            else if (ProgressManager.Instance.CurrentQuest.IsActionCompleted(new GameAction(_name, "talk", string.Empty)) && !hasItem)
            {
                description = "str_formation_chat_" + _name + "_fail";
            }
        
        if (SaveProgress.GetCompletedQuestById(5)) {
            description = "str_formation_chat_" + _name + "_win_quest";
        }

        if (ProgressManager.Instance.CurrentQuest.id >= 12)
        {
            StartCoroutine(SendPickGuiltyRoutine());
        }

		ProgressManager.Instance.SendAction(new GameAction(_name, "talk", description));
	}

    IEnumerator SendPickGuiltyRoutine() {
        // Waiting for the end of the frame lets the regular talk action at the end of SendAction
        // go out first.
        yield return new WaitForEndOfFrame();
        description = "str_formation_chat_" + _name + "_" + PickGuilty();
        Debug.Log(description);
        ProgressManager.Instance.SendAction(new GameAction(_name, "talk", description));
    }

    string PickGuilty() {
        // A literal template end-action name means no suspect has been chosen yet. One of three
        // names is then drawn: for example, Random.Range(0, 3) returning 2 picks aurelio. The name
        // is stored on the quest and in SaveProgress. Otherwise actionEnd's name is used as the
        // suspect.
        if (ProgressManager.Instance.CurrentQuest.actionEnd.name == "template")
        {
            string[] guilties = { "lila", "sol", "aurelio" };
            int randomIndex = Random.Range(0, guilties.Length);
            string guilty = guilties[randomIndex];
            ProgressManager.Instance.SetThiefGuilty(guilty);

            SaveProgress.TheftGuilty = guilty;
            return guilty;
        }
        else {
            return ProgressManager.Instance.CurrentQuest.actionEnd.name;
        }
    }
}
