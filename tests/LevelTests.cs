/*
 * Exercises the menu, level and end-of-game flow through a test harness. Each test loads a scene
 * with Game.Load, sometimes with a level number, then advances it with Host.Frame or Host.Run
 * before checking Host.scene, static LevelInfo, PlayerPrefs or AudioManager values, or on-screen
 * text. Scene changes and UI updates appear only after the host ticks, so most assertions follow a
 * frame or a short run. Static values such as LevelInfo.PlayerCar and currentLevel outlive a scene
 * load, which is why tests set them before reloading.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void MainMenuOpensTheGameAtTheRightLevelTheEditorOrQuits()
    {
        // Although the menu is loaded with level 3, NewGame must reset both the stored Levelset
        // and currentLevel to 0.
        Game.Load("MainMenu", 3);
        Game.Find<MainMenu>().NewGame();
        Host.Frame();
        Assert.Equal("GameScene", Host.scene);
        Assert.Equal(0, PlayerPrefs.GetInt("Levelset"));
        Assert.Equal(0, LevelInfo.currentLevel);

        Game.Load("MainMenu", 2);
        // With PlayerCar cleared, ContinueGame is expected to keep level 2, the value given to
        // Game.Load.
        LevelInfo.PlayerCar = null;
        Game.Find<MainMenu>().ContinueGame();
        Host.Frame();
        Assert.Equal("GameScene", Host.scene);
        Assert.Equal(2, LevelInfo.currentLevel);

        Game.Load("MainMenu");
        Game.Find<MainMenu>().Editor();
        Host.Frame();
        Assert.Equal("EditorScene", Host.scene);

        Game.Load("MainMenu");
        Game.Find<MainMenu>().Quit();
        Assert.True(Host.quit);
    }

    [Fact]
    public void MenuSlidersSetTheVolumesAndButtonsShareOneSprite()
    {
        Game.Load("MainMenu");
        MainMenu menu = Game.Find<MainMenu>();
        // Distinct collapses the button sprites, so exactly one non-null sprite means every button
        // shares it.
        Assert.NotNull(Assert.Single(menu.buttonUIs.Select(b => b.sprite).Distinct()));
        menu.musicSlider.value = 0.3f;
        menu.soundSlider.value = 0.6f;
        Host.Frame();
        Assert.Equal(0.3f, AudioManager.musicVolume);
        // Exactly one source may be playing the Menu clip, and its volume must follow the music
        // slider.
        Assert.Equal(0.3f, Assert.Single(Game.Playing("Menu")).volume);
        Assert.Equal(0.6f, AudioManager.soundVolume);
    }

    [Fact]
    public void LevelStartsWithThePlayersCarAndAnAICarPerDesignUpToTheStarts()
    {
        Game.Load("GameScene");
        Game.Near(Host.Objects.First(g => g.name == "PlayerStart").transform.position, Game.Player.transform.position);
        Assert.Single(Game.Enemies);

        // Level 5 has 6 AI designs, yet the enemies occupy only 3 distinct positions, so the cars
        // are limited by the start points.
        LevelInfo.PlayerCar = "0,0,0,1,0";
        LevelInfo.currentLevel = 5;
        Host.LoadScene("GameScene");
        Host.Frame();
        // The grid built from PlayerCar must serialize back to the same template text.
        Assert.Equal("0,0,0,1,0", TemplateManager.CreateTemplateFromGrid(Game.PlayerGrid));
        Assert.Equal(6, LevelInfo.AICars.Count);
        Assert.Equal(3, Game.Enemies.Select(e => e.transform.position).Distinct().Count());
    }

    [Fact]
    public void TimerShowsMinutesAndSeconds()
    {
        Game.Load("GameScene");
        // 65.5 seconds shows as 1:05, so seconds are truncated and padded to two digits.
        Assert.Equal("4:59", GameTimer.instance.text.text);
        GameTimer.instance.gameTime = 65.5f;
        Host.Frame();
        Assert.Equal("1:05", GameTimer.instance.text.text);
    }

    [Fact]
    public void WithNoEnemyLeftTheLevelMovesOnTenSecondsLater()
    {
        Game.Load("GameScene");
        foreach (GameObject enemy in Game.Enemies)
        {
            Object.Destroy(enemy);
        }
        // The elapsed times add up this way: after 0.06 + 9.9 = 9.96 seconds the scene is
        // unchanged, and after 10.16 seconds it is EditorScene.
        Host.Run(0.06f);
        Assert.Equal("Next Level...", GameTimer.instance.text.text);
        Host.Run(9.9f);
        Assert.Equal("GameScene", Host.scene);
        Host.Run(0.2f);
        Assert.Equal("EditorScene", Host.scene);
    }

    [Fact]
    public void LosingThePlayerStopsTheClockAndShowsTheScore()
    {
        Game.Load("GameScene", 2);
        // Replacing the inventory makes the parts count exactly 3, and loading level 2 makes it 2
        // battles won.
        Inventory.inventory = new int[7];
        Inventory.inventory[2] = 3;
        Object.Destroy(Game.Player);
        Host.Run(0.04f);
        Assert.True(GameTimer.instance.gameEndPopup.activeSelf);
        Assert.Equal("You have won 2 battles\nand collected 3 parts", GameTimer.instance.endText.text);
        float time = GameTimer.instance.gameTime;
        Host.Run(1);
        Assert.Equal(time, GameTimer.instance.gameTime);
    }

    [Fact]
    public void SkipMovesOnFromABuildLevelOnly()
    {
        Game.Load("GameScene");
        // From GameScene, Skip must neither change the scene nor advance the level.
        Game.Press("Driving", "Skip");
        Assert.Equal("GameScene", Host.scene);
        Assert.Equal(0, LevelInfo.currentLevel);
        Game.Load("EditorScene");
        Game.Press("Driving", "Skip");
        Assert.Equal("GameScene", Host.scene);

        // A build level left without a skip leaves no handler behind.
        Game.Load("EditorScene");
        Game.Find<MenuButtons>().MainMenu();
        Host.Frame();
        // Pressed in the menu, Skip must not switch scenes.
        Game.Press("Driving", "Skip");
        Assert.Equal("MainMenu", Host.scene);
    }

    [Fact]
    public void NextLevelRecordsTheCarCountsTheBattleAndAddsAnAICar()
    {
        Game.Load("GameScene", 1);
        Assert.Equal(2, Game.Enemies.Length);
        // After the block at cell 0,1,1 is removed, the grid has no guns in both later scenes, so
        // the changed car is what gets carried forward.
        Game.PlayerGrid.RemoveBlock(Game.Cell(Game.PlayerGrid, 0, 1, 1));
        MenuManager.Instance.NextLevel();
        Host.Run(0.04f);
        Assert.Equal("EditorScene", Host.scene);
        Assert.Equal(2, LevelInfo.currentLevel);
        Assert.Equal(2, PlayerPrefs.GetInt("Levelset"));
        Assert.Empty(Game.PlayerGrid.guns);

        MenuManager.Instance.NextLevel();
        Host.Run(0.04f);
        Assert.Equal("GameScene", Host.scene);
        // Level 2 runs one more AI car than level 1.
        Assert.Equal(3, Game.Enemies.Length);
        Assert.Empty(Game.PlayerGrid.guns);
    }

    [Fact]
    public void EndPopupButtonsReplayReturnToTheMenuAndQuit()
    {
        Game.Load("GameScene");
        GameObject player = Game.Player;
        Game.Find<MenuButtons>().StartGame();
        Host.Run(0.04f);
        // A destroyed Unity object compares as false, so this shows StartGame replaced the old
        // player.
        Assert.False(player);
        Assert.Equal("GameScene", Host.scene);
        Game.Find<MenuButtons>().MainMenu();
        Host.Frame();
        Assert.Equal("MainMenu", Host.scene);
        Game.Load("GameScene");
        Game.Find<MenuButtons>().ExitGame();
        Assert.True(Host.quit);
    }
}
