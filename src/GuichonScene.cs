/*
 * Has an empty Start and does nothing at runtime.
 */
using UnityEngine;

public class GuichonScene : MonoBehaviour
{
    private void Start()
    {
        
    }

}
