/*
 * Spawns shovel or hammer particle prefabs at the object named ParticlesGenerator. Through
 * AddGroundDirt it passes a dirt event to whoever is registered on OnAddedGroundDirt. Hammer
 * particles use the generator's local rotation and also play the PALA sound. The dirt sound plays
 * only when a listener exists.
 */
using UnityEngine;

public class ToolsParticleManager : MonoBehaviour
{
	public delegate void OnAddGroundDirtEventHandler(ToolsParticleManager manager);

	public ParticleSystem shovelParticles;

	public ParticleSystem hammerParticles;

	public OnAddGroundDirtEventHandler OnAddedGroundDirt;

	private int dirtStep;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public virtual void ShootShovelParticles()
	{
		Transform generator = GameObject.Find("ParticlesGenerator").transform;
		Instantiate(shovelParticles, generator.position, generator.rotation);
	}

	public virtual void ShootHammerParticles()
	{
		Transform generator = GameObject.Find("ParticlesGenerator").transform;
		Instantiate(hammerParticles, generator.position, generator.localRotation);
		FXManager.Instance.Play(FXManager.SFX.PALA, looped: false, 0.5f);
	}

	public void AddGroundDirt()
	{
		if (OnAddedGroundDirt != null)
		{
			OnAddedGroundDirt(this);
			FXManager.Instance.Play(FXManager.SFX.PALA, looped: false, 0.5f);
		}
	}
}
