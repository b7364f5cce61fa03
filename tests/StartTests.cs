using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    // The saved level, kept between 1 and TotleLevel, loads one second after start.
    [Theory]
    [InlineData(61, "1")]
    [InlineData(60, "60")]
    public void StartLoadsTheSavedLevelAfterOneSecond(int saved, string scene)
    {
        PlayerPrefs.SetInt("level", saved);
        Program.Begin();
        Engine.Run(0.95f);
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Engine.Run(0.1f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelStartsWithThePiecesDroppedIn()
    {
        Start();
        Assert.Equal("1", SceneManager.GetActiveScene().name);
        Assert.All(Sandwitch_items.instance.items, p => Assert.Equal(0, p.transform.position.z));
        Assert.Equal("关卡 1", gameUI.instance.levelNo.text);
        Assert.Contains("TJGsa.LevelStart Level1", Engine.log);
        Assert.False(gameUI.instance.inGame.transform.Find("Pause").gameObject.activeSelf);
        Assert.True(SkipCanvas.ins.btnGO.activeSelf);
    }
}
