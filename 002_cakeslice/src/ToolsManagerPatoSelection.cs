using UnityEngine;

public class ToolsManagerPatoSelection : ToolsParticleManager
{
	public override void ShootHammerParticles()
	{
		Transform transform = GameObject.Find("ParticlesGeneratorPato").transform;
		Object.Instantiate(hammerParticles, transform.position, transform.localRotation);
	}
}
