/// <summary>
/// Gives a skeleton's limbs, used when saving and applying poses.
/// </summary>
public interface IStickmanSkeletonHolder
{
	StickmanSkeletonLimb[] GetSkeletonLimbs();
}
