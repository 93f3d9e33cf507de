/*
 * Shovel-and-pickaxe pickup that grants both items at once, but only after the current quest
 * records a talk with lila, and otherwise sends this object's _fail dialog key. On success the
 * base pickup actions go out, the player receives this pickup and the object is hidden.
 */
using UnityEngine;

public class ShovelPickaxePickup : PickupItem
{
    protected override void Start()
    {
        base.Start();
        items = new string[] { "shovel" ,"pickaxe"};
    }

    public override void OnPlayerTakenItem(string name)
    {
        Debug.Log("received event on shovel:"+name);
        if (this.name == name)
        {
            if (ProgressManager.Instance.CurrentQuest.IsActionCompleted(new GameAction("lila", "talk", string.Empty)))
            {
                SendAction();
                player.GiveItem(this);
                gameObject.SetActive(false);
                Debug.Log(SaveProgress.PlayerSaved);
            }
            else
            {
                description = "str_formation_chat_" + name.ToLower() + "_fail";
                Debug.Log("description:" + description);
                ProgressManager.Instance.SendAction(new GameAction(name, "talk", description));
            }

            Debug.Log("action sent from:" + this.name);
        }
    }

}
