/*
 * Sets four fossils as this formation's targets before base Start counts them. Once a current
 * quest exists, it starts a looping riverbank sound.
 */
using UnityEngine;

public class SanJoseModifyer : SceneModifyer {

    protected override void Start()
    {
        fossilsToDig = new string[]{GameManager.Fossils.Josephoartigasia.ToString(), GameManager.Fossils.Devincenzia.ToString(), GameManager.Fossils.Stegomastodon.ToString(), GameManager.Fossils.Gliptodonte.ToString()};
        base.Start();
    }

    public override void ModifySceneByQuest()
    {
        FXManager.Instance.Play(FXManager.SFX.ORILLA_RIO, true, 0.5f);
    }
}
