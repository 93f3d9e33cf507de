/*
 * Sets two fossils as this formation's dig targets before base Start counts them; a quest becoming
 * current changes nothing here.
 */
using UnityEngine;

public class SanGregorioModifyer : SceneModifyer {

    protected override void Start()
    {
        fossilsToDig = new string[]{GameManager.Fossils.Priohybodus.ToString(), GameManager.Fossils.Nautilus.ToString()};
        base.Start();
    }

    public override void ModifySceneByQuest()
    {
    }
}
