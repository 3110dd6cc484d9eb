using UnityEngine;

/// <summary>
/// One shared instance per type: the last one awoken, else one found in the scene, else a new one.
/// </summary>
public class SinglentonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<T>();
				if (!_instance)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		_instance = this as T;
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
