/*
 * Spawns shovel particles at ParticlesGeneratorNacho instead of the shared generator; hammer
 * particles are inherited unchanged.
 */
using UnityEngine;

public class ToolsManagerNachoSelection : ToolsParticleManager
{
	public override void ShootShovelParticles()
	{
		Transform generator = GameObject.Find("ParticlesGeneratorNacho").transform;
		Instantiate(shovelParticles, generator.position, generator.rotation);
	}
}
