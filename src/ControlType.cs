/// <summary>
/// How a pad action is bound: to a key, to an axis, or not at all.
/// </summary>
public enum ControlType
{
    KEY,
    AXIS,
    NONE
}
