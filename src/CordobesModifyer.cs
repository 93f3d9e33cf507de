/*
 * Lists Trilobite as the fossil to dig, starts the ORILLA_RIO effect, and hides the tools to pick
 * up once the quest id is at least 1 and the player holds the "shovel".
 */
using UnityEngine;

public class CordobesModifyer : SceneModifyer {

    public GameObject toolsToPickup;

    protected override void Start()
    {
        fossilsToDig = new string[] { GameManager.Fossils.Trilobite.ToString() };
        base.Start();
        
    }

    public override void ModifySceneByQuest()
    {
        FXManager.Instance.Play(FXManager.SFX.ORILLA_RIO, true, 0.2f);


        Quest quest = ProgressManager.Instance.CurrentQuest;

        PlayerControl player = GameObject.Find("Player").GetComponent<PlayerControl>();
        // CurrentQuest must be set here, since its id is read without a null check.
        if (quest.id >= 1 && player.HasItem("shovel"))
        {
            toolsToPickup.SetActive(false);
        }
    }

}
