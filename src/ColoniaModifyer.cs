/*
 * Lists Megalodon as the fossil to dig, starts the ORILLA_RIO effect, and allows digging only from
 * quest id 6 onward once the player holds the "atomizer".
 */
using UnityEngine;

public class ColoniaModifyer : SceneModifyer
{
    protected override void Start()
    {
        fossilsToDig = new string[] { GameManager.Fossils.Megalodon.ToString() };

        base.Start();
    }

    public override void ModifySceneByQuest()
    {
        FXManager.Instance.Play(FXManager.SFX.ORILLA_RIO, true, 0.5f);

        Quest quest = ProgressManager.Instance.CurrentQuest;

        PlayerControl player = GameObject.Find("Player").GetComponent<PlayerControl>();
        // Digging is denied unless the check below passes.
        player.AllowedToDig = false;

        if (quest.id >= 6 && player.HasItem("atomizer"))
        {
            player.AllowedToDig = true;
        }
    }
}
