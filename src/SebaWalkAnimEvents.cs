/*
 * Points the walk-event receiver at this object's SebaControl and turns its footstep events into
 * no-ops.
 */
using UnityEngine;

public class SebaWalkAnimEvents : WalkAnimEvents
{
	protected virtual void Start()
	{
		playerControl = transform.GetComponent<SebaControl>();
	}

	public override void WalkNoise()
	{
	}
}
