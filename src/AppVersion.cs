/*
 * At start, writes the application version into the assigned UI text.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppVersion: MonoBehaviour {

    public Text version;

    private void Start()
    {
        version.text = "Versión " + Application.version;
    }
}
