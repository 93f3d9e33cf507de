/*
 * Tool variant whose extra methods only write log messages.
 */
using UnityEngine;

public class PicoTool : BaseTerrainTool {

	public void UseTool () {
        Debug.Log("Using Tool");
	}

    public void SetPosition()
    {
        Debug.Log("Setting Position");
    }
}
