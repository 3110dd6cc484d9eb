/*
 * Outfit piece that attaches to one named limb of a stickman skeleton or is rebuilt as UI images.
 * Equip branches on the target: both model types reparent this object under the limb and restore
 * the saved local transform, while ui_image copies every child sprite into Image objects.
 * SaveConfiguration captures the local transform that later equips reproduce, and Unequip shows
 * the limb sprite again and destroys the piece.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OutfitItem : EquipmentItem
{
	public string targetLimbName;

	public Vector3 localPosition;

	public Quaternion localRotation;

	public Vector3 localScale;

	/// <summary>
	/// Set by EquipAnimation or EquipPhysics; Unequip expects a model equip to have set it.
	/// </summary>
	public Transform currentLimbParent;

	public bool showParentGraphics;

	[Header("UITransformation")]
	public float positionModifier = 100f;

	public float scaleModifier = 0.01f;

	public float rootScaleModifier = 720f;

	public override void Unequip()
	{
		base.Unequip();
		if (currentLimbParent.GetComponent<SpriteRenderer>())
		{
			currentLimbParent.GetComponent<SpriteRenderer>().enabled = true;
		}
		// Destroy is not allowed outside play mode, so DestroyImmediate is used there.
		if (Application.isPlaying)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			UnityEngine.Object.DestroyImmediate(gameObject);
		}
	}

	public override void Equip(EquipTargetType target, IStickmanSkeletonHolder skeleton, RectTransform rectTransform = null)
	{
		base.Equip(target, skeleton, rectTransform);
		if (target == EquipTargetType.animation_model)
		{
			EquipAnimation(skeleton);
		}
		else if (target == EquipTargetType.physics_model)
		{
			EquipPhysics(skeleton);
		}
		else if (target == EquipTargetType.ui_image)
		{
			EquipUIImage(rectTransform);
		}
	}

	public virtual void SaveConfiguration()
	{
		localPosition = transform.localPosition;
		localRotation = transform.localRotation;
		localScale = transform.localScale;
	}

	public virtual void SaveConfigurationAll()
	{
		SaveConfiguration();
	}

	public virtual void EquipAnimationTransform(Transform holderTransform)
	{
		// Walks up from holderTransform to the skeleton holder, then equips as an animation model.
		IStickmanSkeletonHolder skeleton = holderTransform.GetComponentInParentRecursively<IStickmanSkeletonHolder>(true);
		EquipAnimation(skeleton);
	}

	public virtual void EquipUIImage(Transform rectT)
	{
		List<SpriteRenderer> sprites = new List<SpriteRenderer>(transform.GetComponentsInChildren<SpriteRenderer>());
		// The root starts at scale 1 and zero anchored position so children are laid out unscaled;
		// rootScaleModifier comes last.
		GameObject root = new GameObject("UIGenerated [" + gameObject.name + "]");
		root.transform.SetParent(rectT);
		RectTransform rootRect = root.AddComponent<RectTransform>();
		root.transform.localScale = new Vector3(1f, 1f, 1f);
		rootRect.anchoredPosition = new Vector2(0f, 0f);
		rootRect.sizeDelta = new Vector2(1f, 1f);
		root.transform.position = new Vector3(root.transform.position.x, root.transform.position.y, 0f);
		int childIndex = 0;
		int[] sortingOrders = new int[sprites.Count];
		int[] indices = new int[sprites.Count];
		for (int i = 0; i < sortingOrders.Length; i++)
		{
			sortingOrders[i] = sprites[i].sortingOrder;
			indices[i] = i;
		}
		// Bubble sort in descending order. The indices travel with the sorting values, so they
		// list the sprites from highest to lowest order; the list is then taken in that order.
		for (int j = 0; j < sprites.Count; j++)
		{
			for (int k = 0; k < sprites.Count - 1; k++)
			{
				if (sortingOrders[k + 1] > sortingOrders[k])
				{
					int order = sortingOrders[k];
					sortingOrders[k] = sortingOrders[k + 1];
					sortingOrders[k + 1] = order;
					int index = indices[k];
					indices[k] = indices[k + 1];
					indices[k + 1] = index;
				}
			}
		}
		// Example: orders 1, 5, 3 give indices 1, 2, 0, so the list runs orders 5, 3, 1.
		sprites = new List<SpriteRenderer>(Array.ConvertAll(indices, i => sprites[i]));
		Transform[] children = new Transform[sprites.Count];
		for (int l = 0; l < sprites.Count; l++)
		{
			GameObject child = new GameObject("Child_" + childIndex);
			child.transform.SetParent(root.transform);
			RectTransform childRect = child.AddComponent<RectTransform>();
			Image image = child.AddComponent<Image>();
			image.sprite = sprites[l].sprite;
			image.color = sprites[l].color;
			image.raycastTarget = false;
			// World offset from this item times positionModifier, with z dropped.
			childRect.anchoredPosition = (Vector2)((sprites[l].transform.position - transform.position) * positionModifier);
			childRect.localRotation = Quaternion.FromToRotation(transform.right, sprites[l].transform.right);
			// Lossy scale times sprite pixel size times scaleModifier; a 100-pixel sprite at scale
			// 1 gives 1.
			childRect.localScale = new Vector3(sprites[l].transform.lossyScale.x * image.sprite.rect.width, sprites[l].transform.lossyScale.y * image.sprite.rect.height, 1f) * scaleModifier;
			children[l] = child.transform;
			childIndex++;
		}
		// Each child moves to the front in turn, so the highest-order sprite ends as the last
		// sibling and is drawn on top.
		for (int m = 0; m < sprites.Count; m++)
		{
			children[m].SetAsFirstSibling();
		}
		root.transform.localScale = new Vector3(rootScaleModifier, rootScaleModifier, 1f);
	}

	protected virtual void EquipAnimation(IStickmanSkeletonHolder skeleton)
	{
		// The parent is the first child of the named limb's transform, not the limb itself.
		currentLimbParent = StickmanSkeletonUtils.GetSkeletonLimb(skeleton.GetSkeletonLimbs(), targetLimbName).GetLimbTransform().GetChild(0);
		transform.SetParent(currentLimbParent);
		transform.localPosition = localPosition;
		transform.localRotation = localRotation;
		transform.localScale = localScale;
		if (currentLimbParent.GetComponent<SpriteRenderer>())
		{
			currentLimbParent.GetComponent<SpriteRenderer>().enabled = showParentGraphics;
		}
	}

	protected virtual void EquipPhysics(IStickmanSkeletonHolder skeleton)
	{
		// Same steps as EquipAnimation, on the skeleton the caller passes.
		currentLimbParent = StickmanSkeletonUtils.GetSkeletonLimb(skeleton.GetSkeletonLimbs(), targetLimbName).GetLimbTransform().GetChild(0);
		transform.SetParent(currentLimbParent);
		transform.localPosition = localPosition;
		transform.localRotation = localRotation;
		transform.localScale = localScale;
		if (currentLimbParent.GetComponent<SpriteRenderer>())
		{
			currentLimbParent.GetComponent<SpriteRenderer>().enabled = showParentGraphics;
		}
	}
}
