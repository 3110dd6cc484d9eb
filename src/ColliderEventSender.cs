/*
 * Invokes collisionEvent on collisions with objects whose layers are in collisionMask, either
 * every time or only the first time.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColliderEventSender : MonoBehaviour
{
	public ColliderEventType eventType;
	[HideInInspector]
	public ColliderEventProgress progress;
	public LayerMask collisionMask;
	public UnityEvent collisionEvent;

	private void OnCollisionEnter(Collision collision)
	{
		if(eventType == ColliderEventType.reusable || (eventType == ColliderEventType.single && progress == ColliderEventProgress.none))
		{
			// OR-ing in the layer bit leaves the mask unchanged only when that bit is already set.
			// For example, mask 0b101 accepts layer 2 and rejects layer 1.
			if((collisionMask | (1 << collision.gameObject.layer)) == collisionMask)
			{
				progress = ColliderEventProgress.used;
				collisionEvent.Invoke();
			}
		}
	}

	public enum ColliderEventType
	{
		reusable,
		single
	}

	public enum ColliderEventProgress
	{
		none,
		used
	}

}
