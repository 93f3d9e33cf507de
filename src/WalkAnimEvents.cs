/*
 * Plays the player's current walk sound on footstep animation events while the player is walking,
 * louder in water (0.13 rather than 0.07). Start expects the PlayerControl two levels up the
 * hierarchy.
 */
using UnityEngine;

public class WalkAnimEvents : MonoBehaviour
{
	public PlayerControl playerControl;

	protected virtual void Start()
	{
		playerControl = transform.parent.parent.GetComponent<PlayerControl>();
	}

	public virtual void WalkNoise()
	{
		if (playerControl.IsWalking)
		{
			FXManager.SFX currentWalkSound = playerControl.CurrentWalkSound;
			float volume = 0.07f;
			if (playerControl.InWater)
			{
				volume = 0.13f;
			}
			FXManager.Instance.Play(currentWalkSound, looped: false, volume);
		}
	}
}
