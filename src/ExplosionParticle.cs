/*
 * Pooled explosion that plays the animator's explode state when summoned, feeds the animator a
 * speed each frame while active, and hides itself when pushed; SetupParticle only places it and
 * ignores percent.
 */
using UnityEngine;

public class ExplosionParticle : UnityPoolObject
{
	public Animator animator;

	private float originalSize;

	private float originalSpeed;

	private bool isActive;

	public float destroyDelay = 5f;

	protected override void Awake()
	{
		base.Awake();
		Object.DontDestroyOnLoad(gameObject);
		OnSummon();
	}

	private void Update()
	{
		if (isActive)
		{
			// The speed parameter is the inverse frame time, e.g. 60 when a frame takes 1/60 s.
			animator.SetFloat("speed", 1f / Time.deltaTime);
		}
	}

	public void SetupParticle(Vector3 position, Quaternion rotation, float percent)
	{
		transform.position = position;
		transform.rotation = rotation;
	}

	public override void OnPush()
	{
		base.OnPush();
		// Clearing isActive stops the Update writes before the object is deactivated.
		isActive = false;
		gameObject.SetActive(false);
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
		isActive = true;
		animator.enabled = true;
		animator.Play("explode");
		SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(delegate
		{
			Push();
		} , destroyDelay);
	}
}
