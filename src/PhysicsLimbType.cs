/// <summary>
/// Body part kind a skeleton limb reports; none is the default value.
/// </summary>
public enum PhysicsLimbType { none, body, arm, leg, head }
