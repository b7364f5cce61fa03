// Stand-in for the publisher's ad, purchase, analytics and config kit, written from the calls in
// Ads.cs and CollisionData.cs. Each call prints one line into Engine.log. A purchase answers
// unpaid; only a test may set testPays.
using TJ.DevKit;
using UnityEngine;

namespace TJ.DevKit
{
    public enum EventType { 发放奖励, 不发奖励, 关闭, 没有广告 }
}

public class TJParam
{
    public Dictionary<EventType, Action> cbi = new();

    internal void Fire(EventType e)
    {
        if (cbi.TryGetValue(e, out var action)) action();
    }
}

public static class TJCfg
{
    public static bool adOpen = true;
    public static void WaitForData(Action callback) => callback();
}

public static class TJAds
{
    public enum Tag { channel, gdt, ttad }
    public enum Place { Universal_50 }

    public class Param : TJParam
    {
        public Place place;
    }

    public static List<Tag> tags = new() { Tag.channel };
    /// <summary>A test may set it false: ShowReward then answers 没有广告.</summary>
    public static bool rewardReady = true;

    public static void ShowBanner(Param p) => Engine.Log("TJAds.ShowBanner " + p.place);
    public static void ShowNormal(Param p) => Engine.Log("TJAds.ShowNormal");
    public static void RemoveBanner() => Engine.Log("TJAds.RemoveBanner");

    public static void ShowReward(Param p)
    {
        Engine.Log("TJAds.ShowReward " + (rewardReady ? "video" : "no ad"));
        if (!rewardReady)
        {
            p.Fire(EventType.没有广告);
            return;
        }
        p.Fire(EventType.发放奖励);
        p.Fire(EventType.关闭);
    }
}

public static class TJIap
{
    public class Product
    {
        public float price;
        public string name, description;
    }

    public class Param : TJParam
    {
        public Product product = new();
    }

    public static bool testPays;

    public static void Purchase(Param p)
    {
        Engine.Log("TJIap.Purchase " + p.product.name + " " + (testPays ? "paid" : "unpaid"));
        p.Fire(testPays ? EventType.发放奖励 : EventType.不发奖励);
    }
}

public static class TJGsa
{
    public class Param
    {
        public string id;
        public Dictionary<string, string> dic = new();
    }

    public static void Event(Param p) =>
        Engine.Log("TJGsa.Event " + p.id + " " + string.Join(",", p.dic.Select(e => e.Key + "=" + e.Value)));
    public static void LevelStart(Param p) => Engine.Log("TJGsa.LevelStart " + p.id);
    public static void LevelFinish(Param p) => Engine.Log("TJGsa.LevelFinish " + p.id);
    public static void LevelFail(Param p) => Engine.Log("TJGsa.LevelFail " + p.id);
}

public static class TJApp
{
    public static void ShowToast(string text) => Engine.Log("TJApp.ShowToast " + text);
}
