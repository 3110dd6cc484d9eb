/*
 * World-space notification made of an icon joined by a stretched line to a target, with every
 * child sprite faded by a curve until the object destroys itself. Awake records the line's
 * starting scale and starts the fade; Update redraws the line each frame and either drags the icon
 * after a target that moved too far or destroys the notification.
 */
using System.Collections;
using UnityEngine;

public class FloatingInGameNotification : MonoBehaviour
{
	public Transform icon;
	public Transform line;
	public SpriteRenderer lineSr;
	public Transform target;
	public Vector3 lineAnchorOffset;
	public Vector3 lineTargetOffset;
	public TargetRelativeOffset offsetType;
	public AnimationCurve alphaCurve;
	public bool enableFollowingTarget;
	public float maxDistance = 3f;
	public float iconMoveSpeed = 7f;
	public float alphaCurveTime = 0.5f;
	private Vector3 startLineSize;
	private Coroutine alphaCoroutine;

	public enum TargetRelativeOffset
	{
		world,
		local
	}

	private void Awake()
	{
		startLineSize = line.localScale;
		alphaCoroutine = StartCoroutine(alphaChangeCurve());
	}

	private IEnumerator alphaChangeCurve()
	{
		float time = 0f;
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		while (time < 1f)
		{
			// time reaches 1 after alphaCurveTime seconds; with 0.5, the curve is read from 0 to 1
			// over half a second, then the object is destroyed.
			time += Time.deltaTime / alphaCurveTime;
			for (int j = 0; j < sprites.Length; j++)
			{
				Color color = sprites[j].color;
				color.a = alphaCurve.Evaluate(time);
				sprites[j].color = color;
			}
			yield return null;
		}
		Object.Destroy(gameObject);
	}

	private void Update()
	{
		if (target == null)
		{
			return;
		}
		Vector3 lineStart = icon.position + lineAnchorOffset;
		// A local offset is applied in the target's own space, so it turns with the target.
		Vector3 lineEnd = ((offsetType != TargetRelativeOffset.local) ? (target.position + lineTargetOffset) : target.TransformPoint(lineTargetOffset));
		Vector3 direction = lineEnd - lineStart;
		if (enableFollowingTarget)
		{
			if (direction.sqrMagnitude > maxDistance * maxDistance)
			{
				// The icon eases toward a point maxDistance short of lineEnd at iconMoveSpeed.
				icon.position = Vector3.Lerp(icon.position, lineEnd - (lineEnd - icon.position).normalized * maxDistance, Time.deltaTime * iconMoveSpeed);
				lineStart = icon.position + lineAnchorOffset;
				direction = lineEnd - lineStart;
			}
		}
		else if (direction.sqrMagnitude > maxDistance * maxDistance)
		{
			Object.Destroy(gameObject);
		}
		// Line height is the distance over the starting scale's y; distance 2 with y 0.5 gives 4.
		lineSr.size = new Vector2(1f, direction.magnitude / startLineSize.y);
		line.position = lineStart + direction * 0.5f;
		line.up = direction.normalized;
	}
}
