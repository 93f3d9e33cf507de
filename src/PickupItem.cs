/*
 * Base for items the player picks up. Besides the reach event, it listens to the player's
 * PlayerTakenItem event. On a name match it sends the normal talk action followed by a lowercased
 * taken action. items lists the inventory keys a subclass grants.
 */
using UnityEngine;

public abstract class PickupItem : Dialogable
{
    protected string[] items;
    public string[] ItemsGained {
        get { return items; }
    }

    protected override void Start()
    {
        base.Start();

        player.PlayerTakenItem -= OnPlayerTakenItem;
        player.PlayerTakenItem += OnPlayerTakenItem;
    }

    protected override void SendAction()
    {
        base.SendAction();
        ProgressManager.Instance.SendAction(new GameAction(name.ToLower(), "taken", string.Empty));
    }

    public virtual void OnPlayerTakenItem(string name)
    {
        Debug.Log("received on pickupitem abstract");
        if (this.name == name) {
            SendAction();
            Debug.Log("action sent from:" + this.name);
        }
    }
}
