/*
 * Hammer pickup that gives its item only after the current quest records a talk with jose, and
 * otherwise sends a _fail dialog key. On success the base pickup actions go out, the player gets
 * this pickup, the object is hidden, and a talk action with the hammer's key follows.
 */
using UnityEngine;

public class hammerPickup : PickupItem
{
    protected override void Start()
    {
        base.Start();
        items = new string[] { "hammer" };
    }

    public override void OnPlayerTakenItem(string name)
    {
        // Only the pickup whose GameObject name matches the taken name reacts.
        if (this.name == name) {
            if(ProgressManager.Instance.CurrentQuest.IsActionCompleted(new GameAction("jose", "talk", string.Empty)))
            { 
                SendAction();
                player.GiveItem(this);
                gameObject.SetActive(false);
                description = "str_formation_chat_" + this.name.ToLower();
                ProgressManager.Instance.SendAction(new GameAction(this.name, "talk", description));
            }
            else {
                description = "str_formation_chat_" + name.ToLower() + "_fail";
                Debug.Log("description:" + description);
                ProgressManager.Instance.SendAction(new GameAction(name, "talk", description));
            }

            Debug.Log("action sent from:" + name);
        }
    }
}
