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
		Transform transform = GameObject.Find("ParticlesGenerator").transform;
		Object.Instantiate(shovelParticles, transform.position, transform.rotation);
	}

	public virtual void ShootHammerParticles()
	{
		Transform transform = GameObject.Find("ParticlesGenerator").transform;
		Object.Instantiate(hammerParticles, transform.position, transform.localRotation);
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
