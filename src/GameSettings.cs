/// <summary>
/// Choices made in the main menu that the game scenes read. Continue is false for a new game and
/// true when the saved progress is resumed.
/// </summary>
public static class GameSettings
{
    public static bool Continue;
}
