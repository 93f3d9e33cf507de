/*
 * Sets three fossil targets before base Start counts them. It calls Aurelio's album unlock at
 * start and again once a current quest exists.
 */
using UnityEngine;

public class SauceModifyer : SceneModifyer {

    public Aurelio aurelio;

    protected override void Start()
    {
        fossilsToDig = new string[] { GameManager.Fossils.Megatherium.ToString(), GameManager.Fossils.Smilodon.ToString(), GameManager.Fossils.Doedicurus.ToString() };
        aurelio.UnlockAurelioAlbum();

        base.Start();
    }

    public override void ModifySceneByQuest()
    {
        aurelio.UnlockAurelioAlbum();
    }
}
