/// <summary>
/// Outcome of one stopped timing bar: the share of heavy damage it earns and the zone it hit.
/// </summary>
public struct ScaleResult
{
    public float damageFactor;
    public HitType hitType;
}
