using UnityEngine;

public class ToolsManagerNachoSelection : ToolsParticleManager
{
	public override void ShootShovelParticles()
	{
		Transform transform = GameObject.Find("ParticlesGeneratorNacho").transform;
		Object.Instantiate(shovelParticles, transform.position, transform.rotation);
	}
}
