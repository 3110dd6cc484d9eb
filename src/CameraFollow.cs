using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton set in Awake. Each frame it follows target, except while a temporary follow coroutine
/// is running.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	public static CameraFollow instance;

	private Transform _target; // Current camera target
	public Vector3 followOffset;
	public bool lockX;
	public bool lockY;
	public float followSpeed = 7;

	[HideInInspector]
	public float startCamSize;

	[HideInInspector]
	public TempFollowSettings currentRunningSettings;

	public Vector3 targetPosition; // Target camera position

	private Coroutine temporaryFollowCoroutine;

	public Camera cam;
	public AnimationCurve tempFollowCurve;
	private Transform tr;

	[Header("Paralax")]
	public Transform paralaxItemPrefab; //Simple paralax background prefab.
	public Transform paralaxItemsHolder; //Parent object for the paralaxItems
	public ParalaxLayer[] paralaxLayers; //As the name.
	public Gradient paralaxItemsGradient; //Used for paralax items colors
	public AnimationCurve paralaxItemsSizeCurve; //Size curve as in perspective
	public Vector4 minMaxLocalXYPosition; //Paralax items random local pos in that range
	public Vector2 offset; //If some of the paralax items are not visible we should use this offset to shift the items

	private Vector3 startCamPosition; //Saved on awake
	private Vector2 lastPosition; //Last pos from previous frame for paralax items movement
	public List<TempFollowSettings> defaultTempFollows;

	public Transform target
	{
		get
		{
			return _target;
		}
		set
		{
			_target = value;
			// While a temporary follow runs, retargeting also redirects the running settings.
			if(!TempCoroutineStoped())
			{
				currentRunningSettings.target = _target;
			}
		}
	}
	private void Awake()
	{
		// Background colour is forced here, overriding whatever the camera had in the inspector.
		GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
		GetComponent<Camera>().backgroundColor = new Color32(2, 142, 143, 255);
		instance = this;
		tr = transform;
		// Size before any zoom, kept so a temporary zoom has a value to return to.
		startCamSize = GetComponent<Camera>().orthographicSize;
		startCamPosition = tr.position;
		GenerateParalax();
		AddDefaultTempCameraFollow();
	}

	private void AddDefaultTempCameraFollow()
	{
		// Inserted at index 0 so this entry is the one runAllDefaultTempFollows picks.
		defaultTempFollows.Insert(0,  // Default from code behaviour, feel free to override that / create new
			new TempFollowSettings()
			{
				delayBeforeFollow = 0,
				target = null,
				targetCamSize = 10,
				offset = new Vector3(5.73f, 0, 0),
				inTransitionTime = 1.5f,
				followTime = 2f,
				outTransitionTime = 1f,
			});
	}

	public void SetCameraTarget(Transform _t)
	{
		target = _t;
	}

	public void OnStartRunning()
	{
		StartCoroutine(runAllDefaultTempFollows());
	}
	private System.Collections.IEnumerator runAllDefaultTempFollows()
	{
		for(int i=0;i<defaultTempFollows.Count;i++)
		{
			// The current target is copied in because list entries are serialized with no target
			// of their own.
			defaultTempFollows[i].target = target;
			TempFollow(defaultTempFollows[i]);
			yield return new WaitUntil(TempCoroutineStoped);
			// Because of the break, only the first entry runs. WaitUntil holds until its coroutine
			// has cleared itself.
			break;
		}
	}

	public void TempFollowEnemyDeath(StickmanEnemy enemy)
	{
		// Reacts only when the enemy's spine1 limb is within 20 units of the player's spine1 limb.
		if(Vector3.Distance(StickmanSkeletonUtils.GetPhysicsLimb(enemy.physicsAnimation.physicsController.physicsLimbs, "spine1").GetLimbTransform().position, StickmanSkeletonUtils.GetPhysicsLimb(GameControllerBase.instance.stickmanPlayer.physicsAnimationController.physicsController.physicsLimbs, "spine1").GetLimbTransform().position) < 20)
		{
			// Time scale 0.1, with 0.2 s in, 0.6 s held and 0.4 s out, all in real time: 1.2 s in
			// total.
			SlowmotionManager.instance.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.2f, 0.6f, 0.4f, null));
			instance.TempFollow(
				new TempFollowSettings()
				{
					targetCamSize = 4, 
					target = StickmanSkeletonUtils.GetPhysicsLimb(enemy.physicsAnimation.physicsController.physicsLimbs, "spine1").GetLimbTransform(), 
					inTransitionTime = 0.2f,
					outTransitionTime = 0.5f,
					followTime = 0.2f,
					offset = new Vector3(0.0f, -0.0f, 0)
				});
		}
	}

	public void TempFollowPlayerDeath(StickmanPlayer player)
	{
		SlowmotionManager.instance.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.2f, 0.6f, 0.4f, null));
		instance.TempFollow(
			new TempFollowSettings()
			{
				targetCamSize = 4, 
				target = StickmanSkeletonUtils.GetPhysicsLimb(player.physicsAnimationController.physicsController.physicsLimbs, "spine1").GetLimbTransform(), 
				inTransitionTime = 0.2f,
				outTransitionTime = 0.5f,
				followTime = 0.2f,
				offset = new Vector3(0.0f, -0.0f, 0)
			});
	}

	public bool TempCoroutineStoped()
	{
		return temporaryFollowCoroutine == null;
	}

	private void GenerateParalax()
	{
		for (int i = 0; i < paralaxLayers.Length; i++) //Each layer
		{
			paralaxLayers[i].layer = i; // just in case order got messed up
			paralaxLayers[i].items = new List<Transform>(); // List that holds all the paralaxItems
			for (int j = 0; j < paralaxLayers[i].itemsCount; j++) //Each item at each layer
			{
				// Normalized depth is i / Length, so it never reaches 1. For example, 4 layers
				// give 0, 0.25, 0.5 and 0.75.
				float itemProgress = (float)i / (float)paralaxLayers.Length; //The "z" coordinated in range 0.1  (normalized depth)
				Transform item = Instantiate(paralaxItemPrefab); // Creating paralax item
				item.SetParent(paralaxItemsHolder); //For easier cleanup
				item.localScale *= paralaxItemsSizeCurve.Evaluate(itemProgress); //Perspective trick
				// X range is (x, y) and Y range is (z, w) of minMaxLocalXYPosition.
				item.localPosition = new Vector3(Random.Range(minMaxLocalXYPosition.x, minMaxLocalXYPosition.y) + offset.x, Random.Range(minMaxLocalXYPosition.z, minMaxLocalXYPosition.w) + offset.y, 100); //X and Y random position and Z everytime to the max so the paralax sortingOrder always uses the item's Y position
				item.GetComponent<SpriteRenderer>().color = paralaxItemsGradient.Evaluate(itemProgress); // Its color from gradient - X gradient means the colors will be from 0 depth to the last at the specified X position
				paralaxLayers[i].items.Add(item); // Add item to our list
			}
		}
	}

	public void TempFollow(TempFollowSettings settings)
	{
		// A request made while one is running is dropped, not queued.
		if(temporaryFollowCoroutine == null)
			temporaryFollowCoroutine = StartCoroutine(tempFollow(settings));
	}
	private System.Collections.IEnumerator tempFollow(TempFollowSettings settings)
	{
		currentRunningSettings = settings;

		yield return new WaitForSeconds(currentRunningSettings.delayBeforeFollow);
		// Zooms in onto target + offset, follows it, then zooms back out toward the normal follow
		// position; the target is read each frame, so a new target redirects it.
		Camera camera = GetComponent<Camera>();
		Vector3 fromPosition = tr.position;
		for (float time = 0; time < settings.inTransitionTime; )
		{
			time += Time.deltaTime;
			float k = tempFollowCurve.Evaluate(Mathf.Clamp01(time / settings.inTransitionTime));
			tr.position = Vector3.Lerp(fromPosition, TempFollowPosition(currentRunningSettings.target, settings.offset), k);
			camera.orthographicSize = Mathf.Lerp(startCamSize, settings.targetCamSize, k);
			yield return null;
		}
		for (float time = 0; time < settings.followTime; time += Time.deltaTime)
		{
			tr.position = TempFollowPosition(currentRunningSettings.target, settings.offset);
			yield return null;
		}
		fromPosition = tr.position;
		for (float time = 0; time < settings.outTransitionTime; )
		{
			time += Time.deltaTime;
			float k = tempFollowCurve.Evaluate(Mathf.Clamp01(time / settings.outTransitionTime));
			tr.position = Vector3.Lerp(fromPosition, TempFollowPosition(target, followOffset), k);
			camera.orthographicSize = Mathf.Lerp(settings.targetCamSize, startCamSize, k);
			yield return null;
		}
		// Clearing the handle is what lets Update resume normal following.
		temporaryFollowCoroutine = null;
	}

	private Vector3 TempFollowPosition(Transform followTarget, Vector3 shift)
	{
		// Keeps the camera's z; without a target the camera stays.
		return followTarget ? new Vector3(followTarget.position.x + shift.x, followTarget.position.y + shift.y, tr.position.z) : tr.position;
	}

	void Update()
	{
		if (target && temporaryFollowCoroutine == null)
		{
			float x = target.position.x;
			float y = target.position.y;

			targetPosition = new Vector3(x, y, tr.position.z) + followOffset;
			// Locked axes stay at the start camera position, and z always stays at the start z.
			targetPosition = new Vector3(lockX ? startCamPosition.x : targetPosition.x, lockY ? startCamPosition.y : targetPosition.y, startCamPosition.z);
			// Runs before the camera moves, so it shifts items by the movement of the previous
			// frame's lerp.
			UpdateParalax();
			// Moves 7 × deltaTime of the remaining distance, about 12% per frame at 60 fps.
			// deltaTime is scaled, so the camera lags more during slowmotion.
			tr.position = Vector3.Lerp(tr.position, targetPosition, Time.deltaTime * followSpeed);
		}
	}
	private void UpdateParalax()
	{
		for (int i = 0; i < paralaxLayers.Length; i++)
		{
			for (int j = 0; j < paralaxLayers[i].items.Count; j++)
			{
				// Items move opposite to the camera by motion times its movement. A camera step of
				// +2 in x with motion 0.5 moves items by -1.
				paralaxLayers[i].items[j].position += (Vector3)((Vector2)lastPosition - (Vector2)tr.position) * paralaxLayers[i].motion;
			}
		}
		lastPosition = tr.position;
	}
}
[System.Serializable]
public class ParalaxLayer
{
	[HideInInspector]
	public int layer;

	public float motion;

	[HideInInspector]
	public List<Transform> items;

	public int itemsCount;
}
[System.Serializable]
public class TempFollowSettings
{
	public float delayBeforeFollow;

	public Transform target;
	public float targetCamSize;
	public Vector3 offset;
	public float inTransitionTime;
	public float followTime;
	public float outTransitionTime;
}
