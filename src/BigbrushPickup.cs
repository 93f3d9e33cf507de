/*
 * Big-brush pickup that hands over its item only once the current quest records a talk with
 * paleontologo, and otherwise sends a _fail dialog key. On success the base pickup actions go out,
 * the player receives this pickup, the object is hidden, and a talk action with the brush's own
 * dialog key follows.
 */
using UnityEngine;

public class bigbrushPickup : PickupItem
{
    protected override void Start()
    {
        base.Start();
        items = new string[] { "bigbrush" };
    }

    public override void OnPlayerTakenItem(string name)
    {
        // Every pickup listens to the same player event, so each one ignores names other than its
        // own GameObject's.
        if (this.name != name) return; 

        Debug.Log("received event on bigbrush:" + name);
        if (ProgressManager.Instance.CurrentQuest.IsActionCompleted(new GameAction("paleontologo", "talk", string.Empty)))
        {
            SendAction();
            player.GiveItem(this);
            gameObject.SetActive(false);
            description = "str_formation_chat_"+name.ToLower();
            ProgressManager.Instance.SendAction(new GameAction(name, "talk", description));
        }
        else {
            description = "str_formation_chat_" + name.ToLower() + "_fail";
            Debug.Log("description:" + description);
            ProgressManager.Instance.SendAction(new GameAction(name, "talk", description));
        }
        Debug.Log("action sent from:" + this.name);
    }
}
