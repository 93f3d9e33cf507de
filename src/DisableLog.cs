/*
 * Turns off all output through Debug's shared logger when this component wakes.
 */
using UnityEngine;

public class DisableLog : MonoBehaviour 
{

	void Awake () 
	{

		Debug.unityLogger.logEnabled = false;
	
	}

}
