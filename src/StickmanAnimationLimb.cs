/*
 * Animation-side skeleton limb that holds a sprite and hinge spring settings, and defers its name,
 * transform and type to the base limb.
 */
using UnityEngine;

public class StickmanAnimationLimb : StickmanSkeletonLimb
{
	public SpriteRenderer spriteRenderer;

    public override string GetLimbName()
    {
        return base.GetLimbName();
    }

    public override Transform GetLimbTransform()
    {
        return base.GetLimbTransform();

    }

    public override PhysicsLimbType GetPhysicsLimbType()
    {
        return base.GetPhysicsLimbType();
    }

    public float damper;
    [Header("HingeJointInfo")]
    public float spring=200;

    public void Awake()
    {
    	if(spriteRenderer==null){
    		// Needs at least one child holding a SpriteRenderer.
    		spriteRenderer = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
    	}

        spriteRenderer.color = new Color32(40,47,48,255);
    }
}
