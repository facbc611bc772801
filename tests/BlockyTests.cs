/*
 * Tests four block scenes. The defender test shoots enemies with cannons of set colours. The maze
 * test opens gates by the colour held most. The painting test mixes and erases paint. The last
 * test follows the maze walker cell by cell. Enemy creates an enemy prefab at x 0 and the given y,
 * then sets its colour code.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Blocky Defender, Blocky Maze, Blocky Painting, the maze walker
public class BlockyTests
{
    static BlockyDefenderEnemy Enemy(BlockyDefenderControls c, float y, int colour)
    {
        BlockyDefenderEnemy e = Object.Instantiate(c.enemy, new Vector3(0, y, 0), Quaternion.identity).GetComponent<BlockyDefenderEnemy>();
        e.SetColour(colour);
        return e;
    }

    [Fact]
    public void EnemiesSpawnAndAnEnemyHitThreeTimesByItsColourDiesWhileOtherColoursPass()
    {
        Runner r = Helpers.Launch("scene:BlockyDefender", "0 P1Found true");
        r.RunUntil(0.1f);
        BlockyDefenderControls c = Object.FindObjectOfType<BlockyDefenderControls>();
        // Helpers.Get returns the private array itself, so writing its elements below changes the
        // cannons the controls actually use.
        int[] colours = Helpers.Get<int[]>(c, "blockColours");
        colours[0] = 2; colours[1] = 1; colours[2] = 1; // blue, red, red cannons
        // The red enemy sits at y 0 and the blue one at y -2, so each is in the path of a
        // different cannon.
        BlockyDefenderEnemy red = Enemy(c, 0, 1), blue = Enemy(c, -2, 2);
        r.RunUntil(2.6f);
        // By 2.6 s one red bullet has hit, taking health from 3 to 2.
        Assert.Equal(2, red.health);
        r.RunUntil(4.1f);
        Assert.True(red == null); // three red bullets
        Assert.Equal(3, blue.health);
        // A bullet at the blue enemy's height but past it on x shows red fire passing through it
        // without damage.
        Assert.Contains(Object.FindObjectsOfType<BlockyDefenderBullet>(), b => b.transform.position.y == -2 && b.transform.position.x > blue.transform.position.x);
        BlockyDefenderEnemy spawned = Object.FindObjectsOfType<BlockyDefenderEnemy>().Single(e => e != blue);
        // An enemy spawned by the game starts off the right edge, beyond x 9.9, with a colour code
        // from 1 to 3.
        Assert.True(spawned.transform.position.x > 9.9f);
        Assert.InRange(spawned.colourCode, 1, 3);
    }

    [Fact]
    public void TheMostHeldColourOpensOnlyItsGatesAndThePushTakesTheBootleToItsTarget()
    {
        // Block events give the player, the colour and three coordinates: two red and one blue at
        // 1 s, then three yellow at 6 s.
        Runner r = Helpers.Launch("scene:BlockyMaze", "0 P1Found true",
            "1 block 1 red 0.2 1 1.5", "1 block 1 red 0.3 1 1.5", "1 block 1 blue -0.2 1 1.5",
            "6 block 1 yellow 0 1 1.5", "6 block 1 yellow 0.1 1 1.5", "6 block 1 yellow 0.4 1 1.5");
        r.RunUntil(0.9f);
        Rigidbody2D bootle = Object.FindObjectOfType<BlockyGameLogic>().bootle;
        Assert.Equal(Vector2.zero, bootle.position);
        Assert.Equal(new Vector3(2, 0, 0), GameObject.Find("redGate").transform.position);
        r.RunUntil(5);
        // Red is held by most, so only the red gate is moved out to x 999; the blue and yellow
        // gates keep their places.
        Assert.Equal(999, GameObject.Find("redGate").transform.position.x);
        Assert.Equal(-2, GameObject.Find("blueGate").transform.position.x);
        Assert.Equal(2, GameObject.Find("yellowGate").transform.position.y);
        // With the red gate open, the push carries the bootle to within 0.2 of (4, 0).
        Assert.True(Vector2.Distance(bootle.position, new Vector2(4, 0)) < 0.2f);
        Assert.Equal(Color.red, Object.FindObjectOfType<BlockyGameLogic>().sprite.color);
        r.RunUntil(6.1f);
        Assert.Equal(999, GameObject.Find("yellowGate").transform.position.x);
        // Once yellow is held by most, yellow opens and the red gate goes back to (2, 0, 0).
        Assert.Equal(new Vector3(2, 0, 0), GameObject.Find("redGate").transform.position);
    }

    static SpriteRenderer[] Paint() { return Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.name == "Paint").ToArray(); }

    [Fact]
    public void RedAndYellowHeldPaintOrangeAndNoneHeldErasesNearTheBrush()
    {
        // The hand moves between depth 1.9 and 1.4 to make the strokes; the first set is painted
        // with red and yellow held, the second after noblocks at 2 s.
        Runner r = Helpers.Launch("scene:BlockyPainting", "0 P1Found true", "0 P1AbsRShoulder 0.2 0.4 2.0", "0 P1AbsRHand -0.2 0.2 1.4",
            "0 block 1 red 0.1 0.2 1.9", "0 block 1 yellow 0.15 0.2 1.9", "0.1 P1AbsRHand 0.1 0.2 1.9",
            "1 P1AbsRHand 0.1 0.2 1.4", "1.1 P1AbsRHand 0.12 0.2 1.4", "1.2 P1AbsRHand 0.12 0.2 1.9",
            "2 noblocks", "2.5 P1AbsRHand 0.1 0.2 1.4", "2.6 P1AbsRHand 0.12 0.2 1.4", "2.7 P1AbsRHand 0.12 0.2 1.9");
        r.RunUntil(1.5f);
        SpriteRenderer[] paint = Paint();
        Assert.True(paint.Length > 10);
        // Red and yellow together must give orange, (1, 0.5, 0), on every piece of paint.
        Assert.All(paint, s => Assert.Equal(new Color(1, 0.5f, 0), s.color));
        Assert.Contains(paint, s => s.transform.position.x < 0); // the dab at the start
        r.RunUntil(3);
        Assert.All(Paint(), s => Assert.True(s.transform.position.x < 0)); // the stroke erased, the dab far away kept
        Assert.NotEmpty(Paint());
    }

    [Fact]
    public void TheWalkerTurnsRightWhereTheRightSideIsOpenAndBackAtADeadEnd()
    {
        Runner r = Helpers.Launch("scene:BlockyPlayer");
        Transform walker = Object.FindObjectOfType<BlockyPlayer>().transform;
        // The checks are 1.04 s apart from 3.14 s. The walker goes down to (4, -3), comes back at
        // the dead end, turns right into (5, -1) and returns.
        float[] times = { 3.14f, 4.18f, 5.22f, 6.26f, 7.30f, 8.34f, 9.38f };
        Vector2[] cells = { new Vector2(4, -1), new Vector2(4, -2), new Vector2(4, -3), new Vector2(4, -2), new Vector2(4, -1), new Vector2(5, -1), new Vector2(4, -1) };
        for (int i = 0; i < times.Length; i++)
        {
            r.RunUntil(times[i]);
            Assert.Equal(cells[i], (Vector2)walker.position);
        }
    }
}
