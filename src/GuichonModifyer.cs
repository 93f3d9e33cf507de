/*
 * Lists four fossils to dig and hides the tools to pick up once the current quest id reaches 3 and
 * the player holds the "bigbrush".
 */
using UnityEngine;

public class GuichonModifyer : SceneModifyer
{
    public GameObject toolsToPickup;

    protected override void Start()
    {
        fossilsToDig = new string[] 
        {
            GameManager.Fossils.Uruguaysuchus.ToString(),
            GameManager.Fossils.Ceratosaurus.ToString(),
            GameManager.Fossils.Iguanodon.ToString(),
            GameManager.Fossils.Titanosaurus.ToString()
        };
        base.Start();
    }

    public override void ModifySceneByQuest()
    {
        Quest quest = ProgressManager.Instance.CurrentQuest;

        PlayerControl player = GameObject.Find("Player").GetComponent<PlayerControl>();
        // CurrentQuest must be set here, since its id is read without a null check.
        if (quest.id >= 3 && player.HasItem("bigbrush"))
        {
            toolsToPickup.SetActive(false);
        }
    }
}
