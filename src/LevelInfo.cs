using System.Collections.Generic;

/// <summary>
/// The current level, kept in statics so that it survives scene loads: the player's car and this
/// level's AI cars as template strings, whether it is a build level, and the battles won so far.
/// </summary>
public static class LevelInfo
{
    public static string PlayerCar;
    public static List<string> AICars = new();
    public static bool isBuildLevel;
    public static int currentLevel;
}
