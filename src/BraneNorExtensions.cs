/*
 * Extension helpers for Unity transforms and input. They report whether the first touch has just
 * ended, clear a transform's children in play or edit mode, collect components from an object and
 * its children, and search up the parent chain for a component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class BraneNorExtensions
{
	public static bool GetTouchUp(this Input input)
	{
		if(Input.touchCount > 0)
		{
			// Only the first touch is examined, so a lift or cancel of any other finger returns
			// false.
			if(Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
			{
				return true;
			}
		}
		return false;
	}

	public static void DestroyAllChildren(this Transform t)
	{
		List<GameObject> childrenToDestroy = new List<GameObject>();
		for(int i = 0; i < t.childCount; i++) childrenToDestroy.Add(t.GetChild(i).gameObject);
		// Children are copied to a list first so that destroying them cannot disturb the indexing.
		// DestroyImmediate is used outside play mode, where Destroy cannot be used.
		if(Application.isPlaying) for(int i = 0; i < childrenToDestroy.Count; i++) GameObject.Destroy(childrenToDestroy[i]);
		else for(int i = 0; i < childrenToDestroy.Count; i++) GameObject.DestroyImmediate(childrenToDestroy[i]);
	}

	public static T[] GetComponentsInChildrenIncludeSelf<T>(this Transform t)
	{
		List<T> comps = new List<T>(t.GetComponentsInChildren<T>());
		if(t.GetComponent<T>() != null && !comps.Contains(t.GetComponent<T>())) comps.Add(t.GetComponent<T>());
		return comps.ToArray();
	}
	public static T[] GetComponentsInChildrenIncludeSelf<T>(this GameObject t)
	{
		List<T> comps = new List<T>(t.GetComponentsInChildren<T>());
		if(t.GetComponent<T>() != null && !comps.Contains(t.GetComponent<T>())) comps.Add(t.GetComponent<T>());
		return comps.ToArray();
	}


	public static T GetComponentInParentRecursively<T>(this Transform t,  bool includeSource = true) where T : class
	{
		Transform currentTranform = t;
		T c = null;
		// The source itself is checked only when includeSource is true, then each parent in turn
		// until a component is found.
		while(c == null && t.parent != null && currentTranform != null)
		{
			if(currentTranform == t)
			{
				if(includeSource) c = currentTranform.GetComponent<T>();
			}
			else
			{
				c = currentTranform.GetComponent<T>();
			}
			currentTranform = currentTranform.parent;
		}
		return c;
	}

	public static Vector2 GetPosition(this RectTransform rectTransform)
	{
		return new Vector2(0,0);
	}
}
