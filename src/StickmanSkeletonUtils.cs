using System.Collections.Generic;

public static class StickmanSkeletonUtils
{
	// Sorting order by limb name: the far (R) arm and leg behind the body, the near (L) ones in front.
	public static Dictionary<string, int> limbsOrderLayers = new Dictionary<string, int>
	{
		{ "upperArmR", 0 }, { "lowerArmR", 1 }, { "upperLegR", 2 }, { "lowerLegR", 3 },
		{ "spine0", 4 }, { "spine1", 5 }, { "spine2", 6 }, { "head", 7 },
		{ "upperLegL", 8 }, { "lowerLegL", 9 }, { "upperArmL", 10 }, { "lowerArmL", 11 }
	};

	public static StickmanSkeletonLimb GetSkeletonLimb(StickmanSkeletonLimb[] limbs, string name)
	{
		foreach (StickmanSkeletonLimb limb in limbs)
		{
			if (limb.GetLimbName() == name)
				return limb;
		}
		return null;
	}

	public static StickmanPhysicsLimb GetPhysicsLimb(StickmanPhysicsLimb[] limbs, string name)
	{
		return (StickmanPhysicsLimb)GetSkeletonLimb(limbs, name);
	}
}
