/// <summary>
/// Display states of an upgrade toggle.
/// </summary>
public enum UpgradeButtonState
{
    /// <summary>
    /// Values are explicit so serialized fields keep their meaning if members are reordered.
    /// </summary>
    Locked    = 0,
    Available = 1,
    Bought    = 2,
}
