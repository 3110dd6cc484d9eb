/*
 * Pooled dust effect kept across scene loads; SetupParticle places it and scales size and speed
 * from the Awake values by percent × 2.5, and Push is scheduled through CoroutineManager
 * destroyDelay seconds after Awake and after each Create.
 */
using UnityEngine;

public class DustParticle : UnityPoolObject
{
	public ParticleSystem ps;

	private float originalSize;

	private float originalSpeed;

	public float destroyDelay = 5f;

	protected override void Awake()
	{
		base.Awake();
		Object.DontDestroyOnLoad(gameObject);
		originalSize = ps.startSize;
		originalSpeed = ps.startSpeed;
		OnSummon();
	}

	public void SetupParticle(Vector3 position, Quaternion rotation, float percent)
	{
		transform.position = position;
		transform.rotation = rotation;
		ps.startSize = originalSize * percent * 2.5f;
		ps.startSpeed = originalSpeed * percent * 2.5f;
	}

	public override void OnPush()
	{
		base.OnPush();
	}

	public override void Create()
	{
		base.Create();
		OnSummon();
	}

	public override void FailedPush()
	{
		base.FailedPush();
	}

	private void OnSummon()
	{
		SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(delegate
		{
			Push();
		} , destroyDelay);
	}
}
