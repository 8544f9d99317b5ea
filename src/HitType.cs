/// <summary>
/// Zone of a timing bar that the cursor stopped in.
/// </summary>
public enum HitType
{
    Normal,
    Critical,
    Miss,
    RageReset,
}
