/*
 * Base for NPCs that speak when the player's avatar reaches them. Start finds the Player object
 * and subscribes to AvatarReachedNPC. When the reached name matches this object, the handler sends
 * a talk action to ProgressManager and unlocks the NPC's album pages. Subclasses override
 * SendAction to choose other dialog keys or side effects.
 */
using UnityEngine;

public abstract class Dialogable : MonoBehaviour
{
    public string description;
    protected PlayerControl player; 
    public bool clapping;

    protected virtual void Start()
    {
        player = GameObject.Find("Player").GetComponent<PlayerControl>();
        // Removing before adding keeps exactly one subscription if Start runs again.
        player.AvatarReachedNPC -= OnPlayerReachedNPC;
        player.AvatarReachedNPC += OnPlayerReachedNPC;
    }

    public virtual void Clap() {
        GetComponent<Animation>().Play("clapping");
        float randomSpeed = Random.Range(0.8f, 1.5f);
        GetComponent<Animation>()["clapping"].speed = randomSpeed;
        clapping = true;
    }

    protected virtual void SendAction()
    {
        description = "str_formation_chat_" + name.ToLower();
        ProgressManager.Instance.SendAction(new GameAction(name, "talk", description));
    }

    protected virtual void OnPlayerReachedNPC(string name)
    {
        if (this.name == name)
        {
            SendAction();
            SaveProgress.UnlockNodePages(name.ToLower(), true);
            Debug.Log("action sent from:" + this.name);
        }
    }
}
