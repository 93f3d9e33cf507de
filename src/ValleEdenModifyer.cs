/*
 * Sets two fossils as this formation's dig targets before base Start counts them; a quest becoming
 * current changes nothing here.
 */
using UnityEngine;

public class ValleEdenModifyer : SceneModifyer {
    protected override void Start()
    {
        fossilsToDig = new string[]{GameManager.Fossils.Meridiosaurus.ToString(), GameManager.Fossils.Ceratosaurus.ToString()};
        base.Start();
    }
    public override void ModifySceneByQuest()
    {
    }
}
