using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EndTests : GameTest
{
    // Three taps eat the sandwich, then the level completes two seconds later.
    [Fact]
    public void ThreeBitesThenLevelComplete()
    {
        Start("Cheese:0,0", "Bread:1,0", "Bread:2,0");
        Swipe(0, 0, 1, 0);
        Swipe(2, 0, -1, 0);
        Engine.Run(2);
        var items = Sandwitch_items.instance;
        Mesh MeshOf(int piece) => Piece(piece).transform.GetChild(0).GetComponent<MeshFilter>().mesh;

        Play("down 500 500");
        Assert.Equal(50, Camera.main.fieldOfView);
        Play("wait 0.5");
        Assert.Equal(60, Camera.main.fieldOfView);
        Assert.True(items.nom.gameObject.activeSelf);
        Assert.Same(items.differentPieces[5].parts[1], MeshOf(0));
        Assert.Same(BreadMgr.ins.bread, MeshOf(1));
        Assert.Contains("Particles: Cheese eat", Engine.log);

        Play("down 500 500", "wait 0.5");
        Assert.Same(items.differentPieces[5].parts[2], MeshOf(0));
        Assert.Same(items.differentPieces[4].parts[2], MeshOf(2));

        Play("down 500 500");
        Assert.Equal(3, Engine.log.Count(l => l == "Sound: eat_crunch"));
        Assert.Contains("Sound: plate_wobble", Engine.log);
        Assert.All(items.completeSandwitch, p => Assert.False(p.gameObject.activeSelf));
        Assert.False(items.ground.GetComponent<MeshRenderer>().enabled);
        Assert.True(items.plate.GetComponent<Animator>().enabled);
        Assert.True(items.endEffect.activeSelf);
        Engine.Run(1.9f);
        Assert.False(gameUI.instance.levelComplete.activeSelf);
        Engine.Run(0.2f);
        Assert.True(gameUI.instance.levelComplete.activeSelf);
    }

    // The complete panel, and an interstitial every third level.
    [Theory]
    [InlineData(3, true)]
    [InlineData(2, false)]
    public void LevelCompleteShowsThePanel(int level, bool interstitial)
    {
        PlayerPrefs.SetInt("level", level);
        Start();
        var ui = gameUI.instance;
        ui.LevelComplete();
        Assert.Contains("TJGsa.LevelFinish Level" + level, Engine.log);
        Assert.Contains("Sound: win", Engine.log);
        Assert.False(ui.inGame.activeSelf);
        Assert.Equal(new[] { "过关", "难以置信", "下一关" },
            new[] { "bg/Lc", "bg/Incredible", "bg/Btn/Text" }.Select(p => ui.levelComplete.transform.Find(p).GetComponent<Text>().text));
        Assert.Equal(interstitial, Engine.log.Contains("TJAds.ShowNormal"));
    }

    // 下一关 saves the next level and loads its scene, wrapping past the last.
    [Fact]
    public void NextLevelWrapsPastTheLast()
    {
        PlayerPrefs.SetInt("level", 60);
        Start();
        gameUI.instance.LevelComplete();
        var button = gameUI.instance.levelComplete.transform.Find("bg/Btn").GetComponent<Button>();
        Play("click Btn");
        Assert.False(button.enabled);
        Assert.Equal(61, PlayerPrefs.GetInt("level"));
        Assert.False(SkipCanvas.ins.btnGO.activeSelf);
        Assert.Equal("1", SceneManager.GetActiveScene().name);
    }

    // Skip after a reward video; with no ad a toast and the level stays.
    [Theory]
    [InlineData(true, "2")]
    [InlineData(false, "1")]
    public void SkipNeedsARewardVideo(bool rewardReady, string scene)
    {
        TJAds.rewardReady = rewardReady;
        Start();
        Play("click SkipBtn");
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(!rewardReady, Engine.log.Contains("TJApp.ShowToast 暂无广告"));
    }

    [Fact]
    public void RestartReportsFailureAndReloads()
    {
        Start();
        Play("click Restart");
        Assert.Contains("TJGsa.LevelFail Level1", Engine.log);
        Assert.Equal(2, Engine.log.Count(l => l == "Scene loaded: 1"));
    }

    // Escape quits and the program stops reading input.
    [Fact]
    public void EscapeQuits()
    {
        Console.SetIn(new StringReader("wait 3\nkey Escape\nwait 1"));
        Program.Main(new string[0]);
        Assert.True(Engine.quit);
        Assert.DoesNotContain("> wait 1", Engine.log);
    }
}
