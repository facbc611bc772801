using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static System.FormattableString;

// Colour Fill (BlockFillLogic, BlockFillCell)
public class ColourFillTests
{
    // a right-handed player: the left hand is read; raised over the shoulder (y 1.4), lowered below 1.3
    static IEnumerable<string> Player(int p)
    {
        // Player 1 stands at x -0.6 and player 2 at 0.4. A hand at y 1 is below the shoulder at
        // 1.4: lowered.
        float x = p == 1 ? -0.6f : 0.4f;
        // Invariant keeps a point as the decimal mark in any culture, e.g. "-0.6", never "-0,6".
        return new[] { Invariant($"0 P{p}Found true"), Invariant($"0 P{p}AbsLShoulder {x} 1.4 2"), Invariant($"0 P{p}AbsLHand {x} 1 2") };
    }

    // from t: player p holds up a block of the colour for 1 s, then lowers it
    static IEnumerable<string> Raise(float t, int p, string colour)
    {
        float x = p == 1 ? -0.6f : 0.4f;
        // The blocks from the raise before are cleared half a second earlier, so only this block
        // is seen.
        return new[] { Invariant($"{t - 0.5f} noblocks"), Invariant($"{t} block {p} {colour} {x} 1.7 2"),
            Invariant($"{t} P{p}AbsLHand {x} 1.7 2"), Invariant($"{t + 1} P{p}AbsLHand {x} 1 2") };
    }

    static Runner Start(bool twoPlayers, params (int p, string colour)[] moves)
    {
        // Profile 7 makes the tutorial flag key BlockFill_7_tutorial.
        List<string> input = new List<string> { "0 P1ProfileID 7", "0.5 connect" };
        input.AddRange(Player(1));
        if (twoPlayers) input.AddRange(Player(2).Append("0 NumPlayers 2"));
        // Move i is raised at 4 + 2i s. A null colour leaves its 2 s empty, e.g. a third move at 8
        // s.
        for (int i = 0; i < moves.Length; i++) if (moves[i].colour != null) input.AddRange(Raise(4 + 2 * i, moves[i].p, moves[i].colour));
        return Helpers.Launch("COLOUR_FILL", input.ToArray());
    }

    static BlockFillLogic Logic { get { return Object.FindObjectOfType<BlockFillLogic>(); } }

    [Fact]
    public void TheFirstPlayIsTheTutorialFilledToTheEndThenSavedAndTheNextIs10x10()
    {
        // the seeded 5x5 grid, its corner yellow
        Runner r = Start(false, (1, "red"), (1, "blue"), (1, "green"), (1, "red"), (1, "blue"), (1, "yellow"));
        r.RunUntil(1);
        Assert.Equal(5, Logic.gridSize);
        // The sixth move is raised at 14 s and lowered at 15 s.
        r.RunUntil(21);
        List<string> screen = r.Screen();
        Assert.Contains("ProgressText: 25 / 25", screen);
        Assert.Contains("OutroText: Tutorial Complete!", screen);
        Assert.Contains("MovesText: You did it in 6 moves.", screen);
        Assert.Equal(1, PlayerPrefs.GetInt("BlockFill_7_tutorial"));
        Assert.All(Object.FindObjectsOfType<BlockFillCell>(), c => Assert.True(c.transform.position.y < -5)); // exploded

        r.RunUntil(24); // the scene again: no tutorial now
        Assert.Equal(10, Logic.gridSize);
        Assert.Equal(100, Object.FindObjectsOfType<BlockFillCell>().Length);
        Assert.Contains("Tutorial complete in 6 moves", r.EventLog()); // closes the log: last
    }

    [Fact]
    public void TheSameColourTwiceIsRefusedWithTheHint()
    {
        Runner r = Start(false, (1, "yellow"), (1, "red"), (1, null), (1, "red"));
        r.RunUntil(4.5f); // yellow: the corner's colour already
        // moves is private, so it is read by reflection.
        Assert.Equal(0, Helpers.Get<int>(Logic, "moves"));
        Assert.Equal("If you're trying to colour yellow, the tiles are already yellow!", Logic.hintText.text);
        r.RunUntil(6.5f);
        Assert.Equal(1, Helpers.Get<int>(Logic, "moves"));
        r.RunUntil(10.5f); // red after red (at 8 the tutorial's own hints)
        Assert.Equal(1, Helpers.Get<int>(Logic, "moves"));
        Assert.Equal("If you're trying to colour red, the tiles are already red!", Logic.hintText.text);
        Assert.Equal(new[] { "show", "show" }, Logic.hintAnim.triggers.Take(2));
        Assert.Contains("ERROR: The same colour is being used twice (Played red. Last P1 red", r.EventLog());
    }

    [Fact]
    public void TwoPlayersTakeTurnsOnLoweringTheHandFromTheirOwnCornersAndHalfTheCellsWin()
    {
        // player 2 starts (seeded), bottom right; player 1 top left
        Runner r = Start(true, (2, "red"), (1, "green"), (2, "blue"), (1, "blue"), (2, "yellow"));
        r.RunUntil(4.5f);
        // The grid is read once; the asserts below depend on the game keeping this same array.
        int[,] grid = Helpers.Get<int[,]>(Logic, "grid");
        Assert.Equal(2, Helpers.Get<int>(Logic, "playerNum"));
        // Colour codes: 0 red, 1 blue, 2 yellow, 3 green.
        Assert.Equal(0, grid[9, 0]); // red
        Assert.Equal(2, grid[0, 9]); // still yellow
        Assert.True(Logic.p2Arrow.gameObject.activeSelf && !Logic.p1Arrow.gameObject.activeSelf);
        r.RunUntil(5.5f);
        Assert.Equal(1, Helpers.Get<int>(Logic, "playerNum"));
        Assert.Equal("Player 1's turn", Logic.playerNumText.text);
        r.RunUntil(6.5f);
        Assert.Equal(3, grid[0, 9]); // green
        Assert.Equal(0, grid[9, 0]);
        // Half of the 100 cells, 50, wins.
        Assert.Equal(new[] { "14 / 50", "14 / 50" }, Logic.scoreText.Select(t => t.text));

        r.Run();
        Assert.True(Engine.quit);
        List<string> screen = r.Screen();
        Assert.Contains("OutroText: Player 2 Wins!", screen);
        Assert.Contains("P2ScoreText: 64 / 50", screen);
        Assert.Contains("Player 2 wins", r.EventLog());
    }

    [Fact]
    public void TheHexFloodFillTakesSameColourNeighboursOnEvenAndOddRows()
    {
        Runner r = Start(false, (1, "green"));
        // This is before the green raise at 4 s, so the grid set here is what the fill starts
        // from.
        r.RunUntil(3.9f);
        int[,] grid = Helpers.Get<int[,]>(Logic, "grid");
        // blue, with a red chain from the corner (0,4) through hex neighbours: odd rows sit half a cell right
        var chain = new[] { (0, 4), (1, 4), (1, 3), (2, 2), (1, 1), (2, 0) };
        var apart = new[] { (0, 2), (0, 0), (3, 3), (3, 1) }; // red, diagonal to the chain but no hex neighbours
        // The whole grid is made blue first.
        for (int i = 0; i < 5; i++) for (int j = 0; j < 5; j++) grid[i, j] = 1;
        foreach (var (x, y) in chain.Concat(apart)) grid[x, y] = 0;
        grid[3, 0] = 3; // green beside the chain: joins
        r.RunUntil(6);
        // 7 cells: the six of the chain and the green (3, 0) that joined it.
        Assert.Equal(7, Helpers.Get<int[]>(Logic, "count")[0]);
        SpriteRenderer[,] cells = Helpers.Get<SpriteRenderer[,]>(Logic, "cellSprites");
        foreach (var (x, y) in chain.Append((3, 0))) Assert.Equal(Color.green, cells[x, y].color);
        foreach (var (x, y) in apart) Assert.Equal(0, grid[x, y]);
        // The far corner stays blue.
        Assert.Equal(1, grid[4, 4]);
    }
}
