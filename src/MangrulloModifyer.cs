/*
 * Lists Mesosaurus as the fossil to dig and hides the tools to pick up once the current quest id
 * is at least 2 and the player holds the "hammer".
 */
using UnityEngine;

public class MangrulloModifyer : SceneModifyer
{
    public GameObject toolsToPickup;

    protected override void Start()
    {
        fossilsToDig = new string[] { GameManager.Fossils.Mesosaurus.ToString() };
        base.Start();
    }

    public override void ModifySceneByQuest()
    {
        Quest quest = ProgressManager.Instance.CurrentQuest;

        PlayerControl player = GameObject.Find("Player").GetComponent<PlayerControl>();
        if (quest.id >= 2 && player.HasItem("hammer"))
        {
            toolsToPickup.SetActive(false);
        }
    }
}
