/*
 * Builds the four Blocky scenes in code. Each public parameterless method here becomes a scene by
 * its name when that name is in the build list; Gate is only a helper. Each method creates the
 * objects, templates and field values that its game scripts read. Make.Add runs each init callback
 * right after the component is added.
 */
using UnityEngine;

// The Blocky games: Defender, Maze, Painting and the maze walker
public static partial class Scenes
{
    public static void BlockyDefender()
    {
        GameObject bullet = Make.Go("Bullet");
        Make.SpriteRenderer(bullet, Color.white);
        // The bullet's velocity points right (5, 0) and the enemy's points left (-1, 0), so they
        // travel toward each other along x.
        Make.Add<BlockyDefenderBullet>(bullet, b => b.velocity = new Vector2(5, 0));
        GameObject enemy = Make.Go("Enemy");
        Make.SpriteRenderer(enemy, Color.white);
        Make.Add<BlockyDefenderEnemy>(enemy, e => e.velocity = new Vector2(-1, 0));
        // All three cannons share this one bullet template transform.
        Transform bulletPrefab = Make.Prefab(bullet).transform;

        BlockyDefenderCannon[] cannons = new BlockyDefenderCannon[3];
        for (int i = 0; i < 3; i++)
        {
            // The cannons stand in a column at x -8, two units apart: i 0, 1 and 2 give y 2, 0 and
            // -2.
            GameObject cannon = Make.Go("Cannon" + i, null, -8, 2 - 2 * i);
            Make.SpriteRenderer(cannon, Color.white);
            cannons[i] = Make.Add<BlockyDefenderCannon>(cannon, c => c.bulletPrefab = bulletPrefab);
        }
        // The enemy template is made inside this init callback, so it exists only once the
        // controls component has been added.
        Make.Add<BlockyDefenderControls>(Make.Go("BlockyDefenderControls"), c => { c.cannons = cannons; c.enemy = Make.Prefab(enemy).transform; });
        Make.Add<BlockyDefenderLogic>(Make.Go("BlockyDefenderLogic"), l => l.enemyInterval = 4);
    }

    // the bootle in the middle; each colour's target behind its gate: blue left, red right, yellow up
    public static void BlockyMaze()
    {
        Make.Add<BlockyMazeLogic>(Make.Go("BlockyMazeLogic"));
        Gate("red", 2, 0);
        Gate("blue", -2, 0);
        Gate("yellow", 0, 2);
        GameObject bootle = Make.Go("Bootle");
        // No gravity and a drag of 4 suit a top-down maze: the body moves only when pushed and
        // slows back to rest.
        Make.Add<CircleCollider2D>(bootle, c => c.radius = 0.4f);
        Rigidbody2D body = Make.Add<Rigidbody2D>(bootle, b => { b.gravityScale = 0; b.drag = 4; });
        Make.Add<BlockyGameLogic>(Make.Go("BlockyGameLogic"), g =>
        {
            // The colour sprite sits below the maze at (0, -3), away from all three gates.
            g.sprite = Make.SpriteRenderer(Make.Go("ColourSprite", null, 0, -3), Color.white);
            g.redTarget = Make.Go("RedTarget", null, 4, 0).transform;
            g.blueTarget = Make.Go("BlueTarget", null, -4, 0).transform;
            g.yellowTarget = Make.Go("YellowTarget", null, 0, 4).transform;
            g.bootle = body;
        });
    }

    static void Gate(string colour, float x, float y)
    {
        GameObject gate = Make.Go(colour + "Gate", null, x, y);
        // A gate is a thin bar across its opening. On the x axis (y 0) it is 0.5 wide and 2 tall,
        // and on the y axis (x 0) it is 2 wide and 0.5 tall. So red at (2, 0) gets (0.5, 2, 1) and
        // yellow at (0, 2) gets (2, 0.5, 1).
        gate.transform.localScale = new Vector3(x == 0 ? 2 : 0.5f, y == 0 ? 2 : 0.5f, 1);
        Make.Add<BoxCollider2D>(gate);
        // The colour is passed as the same lowercase string that names the object, for example
        // redGate.
        Make.Add<BlockyGate>(gate, g => g.colourName = colour);
    }

    public static void BlockyPainting()
    {
        GameObject camera = Make.Go("Main Camera");
        camera.tag = "MainCamera";
        // An orthographic size of 5 shows ten units of height; the MainCamera tag is what
        // Camera.main looks for.
        Make.Add<Camera>(camera, c => c.orthographicSize = 5);
        GameObject paint = Make.Go("Paint");
        Make.SpriteRenderer(paint, Color.white);
        GameObject brush = Make.Go("Brush");
        // The indicator is a child at the brush's origin, so moving the brush moves it too.
        GameObject indicator = Make.Go("BrushIndicator", brush.transform);
        Make.SpriteRenderer(indicator, Color.white);
        Make.Add<BlockyPaintingLogic>(Make.Go("BlockyPaintingLogic"), l =>
        {
            // Only the paint goes through Make.Prefab; the brush and its indicator stay as scene
            // objects.
            l.paintSprite = Make.Prefab(paint).transform;
            l.brush = brush.transform;
            l.brushIndicator = indicator.transform;
        });
    }

    // walls '#', open '.', the walker 'S'; the top row at y 0, a cell a unit
    public static readonly string[] WalkerMaze = {
        "#######",
        "#S....#",
        "####.##",
        "####.##",
        "#######",
    };

    public static void BlockyPlayer()
    {
        // Rows run downward: row r is placed at y -r and column x at x. So the S at row 1, column
        // 1 lands at (1, -1).
        for (int row = 0; row < WalkerMaze.Length; row++)
            for (int x = 0; x < WalkerMaze[row].Length; x++)
            {
                // Each '#' is its own Wall object with a collider. '.' cells create nothing, and
                // the S cell gets the walker but no wall.
                if (WalkerMaze[row][x] == '#') Make.Add<BoxCollider2D>(Make.Go("Wall", null, x, -row));
                if (WalkerMaze[row][x] == 'S') Make.Add<BlockyPlayer>(Make.Go("BlockyPlayer", null, x, -row));
            }
    }
}
