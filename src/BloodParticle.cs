/*
 * Pooled blood effect that sets its particle size and speed from the values captured in Awake, and
 * schedules its own Push through CoroutineManager destroyDelay seconds after Awake and after each
 * Create.
 */
using UnityEngine;

public class BloodParticle : UnityPoolObject
{
	public ParticleSystem ps;

	private float originalSize;

	private float originalSpeed;

	public float destroyDelay = 5f;

	protected override void Awake()
	{
		base.Awake();
		originalSize = ps.startSize;
		originalSpeed = ps.startSpeed;
		OnSummon();
	}

	public void SetupParticle(Vector3 position, Quaternion rotation, float percent)
	{
		transform.position = position;
		transform.rotation = rotation;
		// Scaling always starts from the captured originals, so repeated setups don't compound; a
		// percent of 0.4 gives exactly the original values (0.4 × 2.5 = 1).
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
