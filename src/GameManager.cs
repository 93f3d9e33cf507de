/*
 * The excavation minigame's manager. Fossils names the fossils the formations hide (lower-cased
 * they are album nodes), and IsOneBrushOnly tells the brushes whether the saved player owns just
 * one of the two, so that one brush cleans all the dirt. Manager is the scene's instance, made on
 * first use when the scene has none. Each tool registers on it as it wakes; once the spray has washed
 * the bones, the album node of the scene's Fossil unlocks (saved, with its notification).
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public enum Fossils
    {
        Megalodon,
        Uruguaysuchus,
        Ceratosaurus,
        Iguanodon,
        Titanosaurus,
        Priohybodus,
        Nautilus,
        Trilobite,
        Meridiosaurus,
        Mesosaurus,
        Josephoartigasia,
        Devincenzia,
        Stegomastodon,
        Gliptodonte,
        Megatherium,
        Smilodon,
        Doedicurus
    }

    private static GameManager manager;

    public static GameManager Manager
    {
        get
        {
            if (manager == null)
            {
                manager = new GameObject("GameManager").AddComponent<GameManager>();
            }
            return manager;
        }
    }

    void Awake()
    {
        manager = this;
    }

    public void FossilSprayed()
    {
        SaveProgress.UnlockNodePages(FindObjectOfType<Fossil>().Name.ToLower(), true);
    }

    public bool IsOneBrushOnly
    {
        get
        {
            PlayerNode player = SaveProgress.PlayerSaved;
            if (player == null || player.inventory == null)
            {
                return false;
            }
            bool smallBrush = System.Array.IndexOf(player.inventory, "smallbrush") >= 0;
            bool bigBrush = System.Array.IndexOf(player.inventory, "bigbrush") >= 0;
            return smallBrush != bigBrush;
        }
    }
}
