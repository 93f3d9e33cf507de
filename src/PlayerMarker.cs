/*
 * Makes the destination marker bob back and forth along z and spin about z in endless iTween
 * loops.
 */
using UnityEngine;

public class PlayerMarker : MonoBehaviour
{
	private void Start()
	{
		iTween.MoveBy(gameObject, iTween.Hash("z", 0.5f, "easeType", "easeInOutQuad", "loopType", "pingPong", "delay", 0f));
		iTween.RotateBy(gameObject, iTween.Hash("z", 20f, "time", 3f, "speed", 50f, "easetype", "linear", "looptype", iTween.LoopType.loop));
	}

	private void Update()
	{
	}
}
