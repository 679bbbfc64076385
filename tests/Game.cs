/*
 * Shared helpers that start each scene afresh and reach its objects, input actions and blocks.
 * Load must come first in every test: it clears the continue flag, sets the level and both
 * volumes, and zeroes every action while enabling only the Driving map. It then resets, loads the
 * scene and runs one frame, so start-up code has run before any check. Tests run one at a time
 * because all of this state is static.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes afresh on the stand-in and reaches into them.</summary>
static class Game
{
    static Game()
    {
        // Scenes are registered once, before any helper runs.
        Scenes.Register();
    }

    /// <summary>A new game at the given level, in the given scene, after its first frame.</summary>
    public static void Load(string scene, int level = 0)
    {
        GameSettings.Continue = false;
        PlayerPrefs.SetInt("Levelset", level);
        AudioManager.soundVolume = AudioManager.musicVolume = 1;
        foreach (InputAction action in Scenes.input.actions)
        {
            action.Set(Vector2.zero);
            action.enabled = action.actionMap == "Driving";
        }
        Host.Reset();
        Host.LoadScene(scene);
        Host.Frame();
    }

    public static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    public static VoxelGrid PlayerGrid => Player.GetComponent<VoxelGrid>();
    public static GameObject[] Enemies => GameObject.FindGameObjectsWithTag("Enemy");

    /// <summary>
    /// Returns the first match in Host.Objects order and throws if there is none.
    /// </summary>
    public static T Find<T>() => Host.Objects.Select(g => g.GetComponent<T>()).First(c => c != null);

    public static InputAction Action(string map, string name) =>
        Scenes.input.actions.First(a => a.actionMap == map && a.name == name);

    /// <summary>One press of the button, in the frame that follows.</summary>
    public static void Press(string map, string name)
    {
        Action(map, name).Press();
        Host.Frame();
    }

    /// <summary>
    /// Offsets are taken from the grid centre, so (0,0,0) is the core cell.
    /// </summary>
    public static Vector3Int Cell(VoxelGrid grid, int x, int y, int z) => grid.center + new Vector3Int(x, y, z);

    public static T Block<T>(VoxelGrid grid, int x, int y, int z) => grid.GetVoxelAt(Cell(grid, x, y, z)).gameObject.GetComponent<T>();

    /// <summary>
    /// Counts only sources that are playing at that moment with a clip of the given name.
    /// </summary>
    public static AudioSource[] Playing(string clip) =>
        Host.Objects.SelectMany(g => g.GetComponents<AudioSource>()).Where(s => s.isPlaying && s.clip.name == clip).ToArray();

    /// <summary>
    /// Two vectors count as equal when they are less than 0.001 apart.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");
}
