/// <summary>
/// Screens of the upgrade scene: the main screen or one hero's screen.
/// </summary>
public enum GameState
{
    Main,
    DragonSelected,
    KnightSelected,
}
