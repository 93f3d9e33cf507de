using UnityEngine;

public class PalaTool : BaseTerrainTool {

	// Use this for initialization
	void Start () {
        Debug.Log("Hola");
	}
	
}
