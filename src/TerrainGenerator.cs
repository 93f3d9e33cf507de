/*
 * The minigame's ground, on the object "Terreno". Each child is a layer holding its rocks: layer
 * 0 for the shovel and the hammer, layer 1 for the pickaxe. A blasted rock gets a Rigidbody and
 * is destroyed shortly after, so a rock without one is still standing. TerrainType is the kind of
 * ground a location has.
 */
using UnityEngine;

public class TerrainGenerator : MonoBehaviour
{
    public enum TerrainType
    {
        Arena,
        Roca
    }

    public Transform GetLayerAt(int index)
    {
        return transform.GetChild(index);
    }

    /// <summary>
    /// True when no layer has a standing rock left.
    /// </summary>
    public bool CheckRocksDestroyed()
    {
        foreach (Transform layer in transform)
        {
            foreach (Transform rock in layer)
            {
                if (rock.GetComponent<Rigidbody>() == null)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
