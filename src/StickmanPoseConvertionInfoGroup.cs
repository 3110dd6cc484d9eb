/*
 * Conversion infos that CloneLimbsToAnimationLimbs applies limb by limb.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StickmanPoseConvertionInfoGroup
{
	public List<StickmanPoseConvertionInfo> convertionInfos;
}
