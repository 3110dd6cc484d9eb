/*
 * Serializable named pose that stores one list of limb location holders.
 */
using System.Collections.Generic;

[System.Serializable]
public class StickmanSkeletonPose {
    public string poseName;
    public List<StickmanSkeletonLimbLocationHolder> limbsLocations;
}
