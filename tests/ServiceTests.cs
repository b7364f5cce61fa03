using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
    // HasAds from the channel tag, or from adOpen with gdt or ttad.
    [Theory]
    [InlineData(TJAds.Tag.channel, false, true)]
    [InlineData(TJAds.Tag.gdt, true, true)]
    [InlineData(TJAds.Tag.ttad, false, false)]
    public void HasAdsFollowsTheConfig(TJAds.Tag tag, bool adOpen, bool hasAds)
    {
        TJAds.tags = new() { tag };
        TJCfg.adOpen = adOpen;
        Program.Begin();
        Assert.Equal(hasAds, Ads.ins.HasAds);
    }

    // The first banner a second after start, then one every 30 s until RemoverBanner.
    [Fact]
    public void BannersComeEveryThirtySecondsUntilRemoved()
    {
        Program.Begin();
        int Banners() => Engine.log.Count(l => l.StartsWith("TJAds.ShowBanner"));
        Engine.Run(0.95f);
        Assert.Equal(0, Banners());
        Engine.Run(0.1f);
        Assert.Equal(1, Banners());
        Engine.Run(30);
        Assert.Equal(2, Banners());
        Ads.ins.RemoverBanner();
        Engine.Run(31);
        Assert.Equal(2, Banners());
        Assert.Contains("TJAds.RemoveBanner", Engine.log);
    }

    // Unpaid calls only the failure callback (which may be missing); paid only the finish one.
    [Fact]
    public void PurchaseCallsBackByItsAnswer()
    {
        Program.Begin();
        var (finished, failed) = (0, 0);
        Ads.ins.OnPayCallBack(6, "coins", "100 coins", () => finished++, () => failed++);
        Ads.ins.OnPayCallBack(6, "coins", "100 coins", () => finished++);
        Assert.Equal((0, 1), (finished, failed));
        TJIap.testPays = true;
        Ads.ins.OnPayCallBack(6, "coins", "100 coins", () => finished++, () => failed++);
        Assert.Equal((1, 1), (finished, failed));
    }

    [Fact]
    public void EventReachesAnalyticsWithTheValueAsKeyAndValue()
    {
        Program.Begin();
        Ads.ins.Event("shop", "open");
        Assert.Contains("TJGsa.Event shop open=open", Engine.log);
    }

    // One-shots are removed once played (pitch shortens them) or stopped, every copy at once.
    [Fact]
    public void OneShotSoundsAreRemovedWhenDone()
    {
        Program.Begin();
        var sound = SoundControl.Instance;
        sound.PlaySound("win");
        sound.PlaySound("win");
        sound.PlaySoundUI("Button", 2);
        var win = sound.GetComponent<AudioSource>();
        sound.StopSound("win");
        Engine.Run(0.1f);
        Assert.False(win);
        Assert.Equal("Button", sound.GetComponent<AudioSource>().clip.name);
        Engine.Run(0.1f);
        Assert.Null(sound.GetComponent<AudioSource>());
    }

    // One looping music source, replaced by the next, with its pitch; the weather sound likewise.
    [Fact]
    public void MusicKeepsOneLoopingSource()
    {
        Program.Begin();
        var sound = SoundControl.Instance;
        sound.SetBGPitch(2);
        sound.PlaySoundBG("win");
        sound.PlaySoundBG("Button");
        Engine.Frame();
        var music = sound.GetComponent<AudioSource>();
        Assert.Equal("Button", music.clip.name);
        sound.SetBGPitch(2);
        Assert.Equal(2, music.pitch);
        Engine.Run(1);
        Assert.True(music.isPlaying);
        sound.StopBG();
        sound.PlaySoundWeatherBG("win");
        sound.PlaySoundWeatherBG("Button");
        Engine.Frame();
        Assert.False(music);
        Assert.Equal("Button", sound.GetComponent<AudioSource>().clip.name);
        sound.StopWeatherBG();
        Engine.Frame();
        Assert.Null(sound.GetComponent<AudioSource>());
    }

    // A callback only when the asset loads, and LoadGameObject only for a GameObject.
    [Fact]
    public void ResourcesCallBackOnlyWhenTheAssetLoads()
    {
        var loaded = new List<object>();
        ResourceManager.LoadRes("Sounds/win", args => loaded.Add(args[0]));
        ResourceManager.LoadRes("Sounds/none", args => loaded.Add(args[0]));
        ResourceManager.LoadGameObject("Sounds/win", loaded.Add);
        ResourceManager.LoadGameObject("Sounds/none", loaded.Add);
        Assert.Equal("win", Assert.IsType<AudioClip>(Assert.Single(loaded)).name);
    }
}
