/// <summary>
/// Heroes of the upgrade screen; the dragon is Character 0 and the knight Character 1.
/// </summary>
public enum CharacterType
{
    Dragon = 0,
    Knight = 1,
}
