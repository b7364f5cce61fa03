using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a new engine, cleared prefs and the kit's defaults.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        TJCfg.adOpen = true;
        TJAds.tags = new() { TJAds.Tag.channel };
        TJAds.rewardReady = true;
        TJIap.testPays = false;
    }

    /// <summary>Starts the program on a layout and waits until the pieces have dropped in.</summary>
    protected static void Start(params string[] layout)
    {
        Program.Begin(layout);
        Engine.Run(3);
    }

    protected static void Play(params string[] commands)
    {
        foreach (var command in commands) Program.Command(command);
    }

    /// <summary>Swipes from the cell (x, y) toward (dx, dy) in screen points, then waits half a second.</summary>
    protected static void Swipe(int x, int y, int dx, int dy) =>
        Play($"down {500 + 100 * x} {500 + 100 * y}", $"up {500 + 100 * (x + dx)} {500 + 100 * (y + dy)}", "wait 0.5");

    protected static Control Piece(int index) => Sandwitch_items.instance.items[index].GetComponent<Control>();
}
