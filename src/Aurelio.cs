/*
 * Aurelio's NPC behaviour: a slower random clap using his own clip, a talk action keyed by the
 * object name cached at Start, an album unlock hook, and a per-frame dig rule.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Aurelio : Dialogable
{

    string _name;

    protected override void Start()
    {
        base.Start();
        _name = name;
    }

    public override void Clap()
    {
        GetComponent<Animation>().Play("clapping_aurelio");
        float randomSpeed = Random.Range(0.5f, 1.0f);
        GetComponent<Animation>()["clapping_aurelio"].speed = randomSpeed;
        clapping = true;
    }

    protected override void SendAction()
    {
        description = "str_formation_chat_" + _name;

        ProgressManager.Instance.SendAction(new GameAction(_name, "talk", description));
    }

    public void UnlockAurelioAlbum() {
        SaveProgress.UnlockNodePages(name.ToLower(), true);
    }

    void Update() {
        // Runs every frame and overrides any permit set elsewhere; for example, quest 10 forces
        // AllowedToDig off and quest 11 forces it on.
        if (ProgressManager.Instance.CurrentQuest.id < 11) {
            player.AllowedToDig = false;
        } else {
            player.AllowedToDig = true;
        }
    }
}
