using Xunit;

public class TemplateTests
{
    [Fact]
    public void CarBuiltFromTemplateWritesTheSameRecordsBack()
    {
        Game.Load("GameScene");
        Assert.Equal(Scenes.templates[0], TemplateManager.CreateTemplateFromGrid(Game.PlayerGrid));
    }
}
