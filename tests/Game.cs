using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes afresh on the stand-in, as the program joins them.</summary>
static class Game
{
    static Game()
    {
        Scenes.Register();
    }

    /// <summary>A new game at the given level, in the given scene, after its first frame.</summary>
    public static void Load(string scene, int level = 0)
    {
        GameSettings.Continue = false;
        PlayerPrefs.SetInt("Levelset", level);
        Host.Reset();
        Host.LoadScene(scene);
        Host.Frame();
    }

    public static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    public static VoxelGrid PlayerGrid => Player.GetComponent<VoxelGrid>();
}
