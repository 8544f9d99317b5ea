/// <summary>
/// Stages of the hero's turning into a dragon, from the fewest dragonhood points to the most.
/// </summary>
public enum DragonhoodState
{
    Human,
    Beast,
    Dragon,
}
