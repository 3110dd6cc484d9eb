using UnityEngine;

/// <summary>
/// Object kept by EffectsManager's pool of its type: Push puts it back (inactive), Create takes it
/// out again.
/// </summary>
public class UnityPoolObject : MonoBehaviour
{
	protected virtual void Awake()
	{
	}

	public virtual void Create()
	{
		gameObject.SetActive(true);
	}

	public virtual void Push()
	{
		if (EffectsManager.PushToPool(this))
		{
			OnPush();
			gameObject.SetActive(false);
		}
		else
		{
			FailedPush();
			Destroy(gameObject);
		}
	}

	public virtual void OnPush()
	{
	}

	public virtual void FailedPush()
	{
	}
}
