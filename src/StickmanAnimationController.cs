/*
 * Drives a stickman's Animator and the animation-side limbs. Initialize must run first: it sets
 * sprite sorting, saves the editor pose as "[initializationPose]", applies "default" and records
 * per-limb offsets to the physics skeleton. Later calls select clips by name. Stunts on layer 0
 * may route through a custom transition clip, and joints-frequency clips play on layer 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class StickmanAnimationController : MonoBehaviour, IStickmanSkeletonHolder
{
    [System.Serializable]
    public class StickmanAnimationSkeletonColorScheme
    {
        public Color[] colors;
    }

    [System.Serializable]
    public class CustomStuntAnimationTransition
    {
        public string startStunt;
        public string endStunt;
        public string transitionAnimation;
        /// <summary>
        /// -1 means keep the current stunt_transition_speed.
        /// </summary>
        public float transitionTime = -1;
    }

    [HideInInspector]
    public StickmanPhysicsAnimation animationPhysicsController;

	public StickmanAnimationLimb[] animationLimbs;

    public StickmanSkeletonPoseHolder posesHolder;

    [HideInInspector]
    public int currentEditorPoseID;
    [HideInInspector]
    public int currentEditorColorScheme;

    private Dictionary<string, StickmanPoseConvertionInfo> initializationPoseConvertionInfo;
    public StickmanPoseConvertionInfoGroup initializationPoseConvertionGroup;
    public List<StickmanAnimationSkeletonColorScheme> colorSchemes;
    private string lastPlayedStuntAnimation = "[none]";

    public Animator animator;

    [Header("AnimationControll")]
    public CustomStuntAnimationTransition[] customTransitions;

    public Color inGameSkeletonSpritesColor = new Color32(40, 47, 48, 255);
    public float defaultStuntCrossFade = 0.35f;
    public float defaultStuntTransitionTime = 0.35f;

    public void Initialize(StickmanPhysicsAnimation controller)
    {
        // Must be called before any other method here, since they use the animator, posesHolder or
        // physics controller.
        animationPhysicsController = controller;

        animator = GetComponent<Animator>();

        //initialize limbs rendering order:
        for (int limbIndex = 0; limbIndex < animationLimbs.Length; limbIndex++)
        {
            animationLimbs[limbIndex].spriteRenderer.sortingOrder = StickmanSkeletonUtils.limbsOrderLayers[animationLimbs[limbIndex].GetLimbName()];
        }

        // Speed is the inverse of the time, so 0.35 s gives about 2.86.
        animator.SetFloat("stunt_transition_speed", 1.0f / defaultStuntTransitionTime);

        //generate the initialization convertion info from the model's first pose (endo mode editor default pose) and the physics limbs:
        posesHolder.SavePose("[initializationPose]", this);
        posesHolder.ApplyPose("default", this);

        GeneratePoseConvertionInfo();
    }

    public void LevelReset()
    {
        animator.Play("standing_idle");
    }

    public void ShowAllGraphics(bool show)
    {
        // The search includes this object's own renderer but skips inactive children.
        SpriteRenderer[] allRenderers = GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer s in allRenderers)
        {
            s.enabled = show;
        }
    }

    public void SetAnimationLimbsColor(Color color)
    {
        SpriteRenderer[] allRenderers = GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer s in allRenderers)
        {
        }
    }

    public StickmanPoseConvertionInfoGroup GetInitializationConvertionGroup()
    {
        return initializationPoseConvertionGroup;
    }

    public void SetInitializationPose()
    {
        posesHolder.ApplyPose("[initializationPose]", this);

        // Called with null after the saved pose is applied, so the physics side works from that
        // pose.
        animationPhysicsController.physicsController.CloneLimbsToAnimationLimbs(null);
    }

    public void SetRunSpeed(float runSpeed)
    {
        animator.SetFloat("RunSpeed", runSpeed);
    }

    public void SetJumpFromPositionDirection(Vector2 jumpDirection)
    {
        float angle = PhysicsUtils.GetSignedAngle(jumpDirection);
        float minAngle = 0;
        float maxAngle = 90;
        // The angle is clamped to 0..90 and divided by 90: 45 gives 0.5, a negative angle gives 0,
        // and 120 gives 1.
        float t = Mathf.Clamp01(Mathf.Clamp(angle, minAngle, maxAngle) / (maxAngle - minAngle));

        animator.SetFloat("JumpFromPositionDirection", t);
    }

    public void OnJumpBlendAnimationCallback()
    {
    }

    public void PlayStuntAnimation(string stuntName)
    {
       
        // Only the first entry matching both the previous stunt and the requested stunt is used.
        bool customTransition = false;
        //follow custom stunt transition:
        for (int i = 0; i < customTransitions.Length; i++)
        {
            // Before any stunt has played, the previous stunt is "[none]", so only entries with
            // that startStunt match.
            if (lastPlayedStuntAnimation == customTransitions[i].startStunt
                && stuntName == customTransitions[i].endStunt)
            {

                //set custom animation transition time:
                if(customTransitions[i].transitionTime != -1)
                {
                    // This speed stays in effect for later stunts, because nothing here sets it
                    // back to the default.
                    animator.SetFloat("stunt_transition_speed", 1.0f/customTransitions[i].transitionTime);
                }

                // The transition clip starts at once without a crossfade.
                PlayAnimation(customTransitions[i].transitionAnimation);

                customTransition = true;
                break;
            }
        }

        if (!customTransition)
        {
            PlayAnimation(stuntName, defaultStuntCrossFade);
        }

        // The requested stunt name is recorded, not the transition clip, so the next match uses
        // the stunt name.
        lastPlayedStuntAnimation = stuntName;
    }

    public void PlayAnimation(string animationName, float crossFadeValue=-1)
    {
       
        // -1 means switch at once. Any other value is passed to CrossFade as a normalized
        // duration.
        if(crossFadeValue == -1){
            animator.Play(animationName,0);
        }
        else{
            animator.CrossFade(animationName,crossFadeValue,0);
        }
    }

    /// <summary>
    /// Same as PlayAnimation, but on layer 1, and it crossfades by default.
    /// </summary>
    public void PlayJointsFrequencyAnimation(string animationName, float crossFadeValue = 0.5f)
    {
        if (crossFadeValue == -1)
        {
            animator.Play(animationName, 1);
        }
        else
        {
            animator.CrossFade(animationName, crossFadeValue, 1);
        }
    }

    private void GeneratePoseConvertionInfo()
    {
        // Both roots are zeroed so the offsets below come from one shared frame.
        transform.localPosition = Vector3.zero;

        animationPhysicsController.physicsController.transform.localPosition = Vector3.zero;

        initializationPoseConvertionGroup = new StickmanPoseConvertionInfoGroup();

        List<StickmanPoseConvertionInfo> convertionInfos = new List<StickmanPoseConvertionInfo>();
        for (int i = 0; i < animationLimbs.Length; i++)
        {
            StickmanPoseConvertionInfo info = new StickmanPoseConvertionInfo();
            string limbName = animationLimbs[i].GetLimbName();

            Transform anchor = StickmanSkeletonUtils.GetSkeletonLimb(animationLimbs, limbName).GetLimbTransform();

			Transform physicsAnchor = StickmanSkeletonUtils.GetSkeletonLimb(animationPhysicsController.physicsController.physicsLimbs, limbName).GetLimbTransform();

            // World-space offset from the animation limb to the physics limb of the same name.
            info.relativePosition = physicsAnchor.position - anchor.position;
            // Rotation that turns the animation limb's right axis onto the physics limb's right
            // axis.
            info.relativeRotation = Quaternion.FromToRotation(anchor.right, physicsAnchor.right);
            info.limbName = limbName;

            convertionInfos.Add(info);
        }

        initializationPoseConvertionGroup.convertionInfos = convertionInfos;
    }

    public StickmanSkeletonLimb[] GetSkeletonLimbs()
    {
        return animationLimbs;
    }
}
