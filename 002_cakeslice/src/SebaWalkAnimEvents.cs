using UnityEngine;

public class SebaWalkAnimEvents : WalkAnimEvents
{
	protected virtual void Start()
	{
		playerControl = base.transform.GetComponent<SebaControl>();
	}

	public override void WalkNoise()
	{
	}
}
