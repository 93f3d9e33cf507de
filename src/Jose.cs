/*
 * jose controls the hammer permit. At Start, digging is switched off unless the player both holds
 * the hammer and has a saved hammer permit. On talk, if an earlier jose talk is recorded and the
 * hammer is in the inventory, digging is enabled, the permit is saved and a hammerpickup action is
 * sent.
 */
using UnityEngine;

public class jose : Dialogable
{

    protected override void Start()
    {
        base.Start();
        CheckDigPermit();
    }

    void CheckDigPermit(){
        Debug.Log("Player has item hammer " + player.HasItem("hammer"));
        Debug.Log("Player has permit hammer " + SaveProgress.GetPermit("hammer"));
        if (!player.HasItem("hammer") || !SaveProgress.GetPermit("hammer") )
        {
            player.AllowedToDig = false;
        }
    }

    protected override void SendAction()
    {
        // The check runs before this talk's own action is sent, so the _win path needs an earlier
        // jose talk plus the picked-up hammer.
        if (ProgressManager.Instance.CurrentQuest.IsActionCompleted(new GameAction("jose", "talk", string.Empty)) && player.Inventory.ContainsKey("hammer"))
        {
            description = "str_formation_chat_" +name + "_win";
            player.AllowedToDig = true;
            SaveProgress.SavePermit("hammer");
            ProgressManager.Instance.SendAction(new GameAction("hammerpickup", "pickup", string.Empty));
        }
        else {
            description = "str_formation_chat_" + name;
        }
        
        ProgressManager.Instance.SendAction(new GameAction(name, "talk", description));
    }
}
