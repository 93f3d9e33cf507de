/*
 * Spawns hammer particles at ParticlesGeneratorPato using its local rotation, and unlike the base
 * class plays no sound.
 */
using UnityEngine;

public class ToolsManagerPatoSelection : ToolsParticleManager
{
	public override void ShootHammerParticles()
	{
		Transform generator = GameObject.Find("ParticlesGeneratorPato").transform;
		Instantiate(hammerParticles, generator.position, generator.localRotation);
	}
}
