using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    static void AssertAt(Control piece, float x, float y, float z)
    {
        var p = piece.transform.position;
        Assert.Equal((x, y, z), (MathF.Round(p.x, 3), MathF.Round(p.y, 3), MathF.Round(p.z, 3)));
    }

    // A single piece folds onto its neighbour, then that stack folds onto the next one;
    // the stacks merge and bread at both ends completes the sandwich.
    [Theory]
    [InlineData(1, 0)]
    [InlineData(-1, 0)]
    [InlineData(0, 1)]
    [InlineData(0, -1)]
    public void FoldsAPieceThenItsStackOntoTheNeighbour(int dx, int dy)
    {
        Start("Ham:0,0", $"Bread:{dx},{dy}", $"Bread:{2 * dx},{2 * dy}");
        var (ham, first, last) = (Piece(0), Piece(1), Piece(2));

        Swipe(0, 0, dx, dy);
        AssertAt(ham, dx, dy, -0.2f);
        Assert.Contains("Particles: Ham fold", Engine.log);

        Swipe(dx, dy, dx, dy);
        AssertAt(ham, 2 * dx, 2 * dy, -0.2f);
        AssertAt(first, 2 * dx, 2 * dy, -0.4f);
        Assert.Equal(2, Engine.log.Count(l => l == "Sound: foodSwipeCompressed"));
        Assert.All(new[] { ham, first, last }, p => Assert.Same(last.halfSW, p.halfSW));
        Assert.All(new[] { ham, first, last }, p => Assert.Same(last, p.groundPiece));
        Assert.Equal(2, last.noPiecesOnTop);
        Assert.Contains("Sandwitch Completed", Engine.log);
        Assert.False(Sandwitch_items.instance.gameOver);
        Engine.Run(2);
        Assert.True(Sandwitch_items.instance.gameOver);
    }

    // A diagonal swipe and a swipe toward an empty cell do nothing; the next swipe works.
    [Fact]
    public void DiagonalOrEmptySwipeChangesNothing()
    {
        Start("Bread:0,0", "Bread:1,0");
        Swipe(0, 0, 1, 1);
        Swipe(0, 0, 0, 1);
        AssertAt(Piece(0), 0, 0, 0);
        Assert.DoesNotContain("Sound: foodSwipeCompressed", Engine.log);
        Swipe(0, 0, 1, 0);
        AssertAt(Piece(0), 1, 0, -0.2f);
    }

    // A swipe that ends in the frame a fold lands, while the stack there is off the ground,
    // does nothing, and the next swipe still works.
    [Fact]
    public void SwipeOntoAStackAsItLandsLeavesTheNextSwipeWorking()
    {
        Start("Ham:0,0", "Bread:1,0", "Bread:2,0");
        Play("down 500 500", "up 600 500", "down 700 500");
        while (!Engine.log.Contains("Sound: foodSwipeCompressed")) Engine.Frame();
        Play("up 600 500", "wait 0.5");
        AssertAt(Piece(2), 2, 0, 0);
        Swipe(2, 0, -1, 0);
        Assert.Contains("Sandwitch Completed", Engine.log);
    }

    // A stack with another piece at an end fails.
    [Fact]
    public void StackWithoutBreadAtAnEndFails()
    {
        Start("Bread:0,0", "Ham:1,0");
        Swipe(1, 0, -1, 0);
        Assert.Contains("TJApp.ShowToast 游戏失败", Engine.log);
        Assert.DoesNotContain("Sandwitch Completed", Engine.log);
    }
}
