using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sets up LevelInfo when a game scene loads and moves on to the next level, the menu or out of the
/// game. templates[0] of the TemplateManager is the starting car and the rest are AI designs.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;

    public TemplateManager templateManager;
    public bool isBuildLevel;

    private void Awake()
    {
        Instance = this;
        LevelInfo.isBuildLevel = isBuildLevel;

        // A new game, or the first game scene since the program started, begins at the saved level
        // with the starting car. Later scenes keep the car recorded by NextLevel.
        if (!GameSettings.Continue || LevelInfo.PlayerCar == null)
        {
            LevelInfo.currentLevel = PlayerPrefs.GetInt("Levelset", 0);
            LevelInfo.PlayerCar = templateManager.templates[0];
            GameSettings.Continue = true;
        }

        // One more AI car for each battle won. CarManager stops when it runs out of start points.
        LevelInfo.AICars = new List<string>();
        for (int i = 0; i <= LevelInfo.currentLevel; i++)
        {
            LevelInfo.AICars.Add(templateManager.templates[1 + i % (templateManager.templates.Length - 1)]);
        }
    }

    /// <summary>
    /// Records the player's car, then goes from a build level to a battle, or from a battle to a
    /// build level after counting and saving the battle.
    /// </summary>
    public void NextLevel()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            LevelInfo.PlayerCar = TemplateManager.CreateTemplateFromGrid(player.GetComponent<VoxelGrid>());
        }

        if (isBuildLevel)
        {
            SceneManager.LoadScene("GameScene");
        }
        else
        {
            LevelInfo.currentLevel++;
            PlayerPrefs.SetInt("Levelset", LevelInfo.currentLevel);
            PlayerPrefs.Save();
            SceneManager.LoadScene("EditorScene");
        }
    }

    public void PlayGame()
    {
        SceneManager.LoadScene("GameScene");
    }

    public void ReturnToMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
