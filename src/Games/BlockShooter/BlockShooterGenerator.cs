using UnityEngine;

public class BlockShooterGenerator : MonoBehaviour {

    public static int levelNum = 1;
    public Transform[] bubblePrefab;

	/// <summary>
    /// Spawn all the bubbles
    /// </summary>
	public void GenerateLevel()
    {
        int t = 0;
        // The row count is 2 + levelNum, so level 1 has 3 rows. Odd rows hold 8 bubbles and shift
        // half a spacing right to sit between the row above.
        for(int j = 0; j < 2 + levelNum; j++)
        {
            for(int i = 0; i < 9 - (j%2); i++)
            {
                // Colours step along each row and start one later on each row. With 3 prefabs, row
                // 0 starts 0,1,2 and row 1 starts 1,2,0.
                t = (i + j) % bubblePrefab.Length;
                float x = -3.5f + i * 0.875f + (j%2 * 0.5f * 0.875f);
                // Rows are 1 unit apart, starting at y = 3.3 for j = 0.
                float y = 4.3f - (1 + j) * 1;
                CreateBubble(new Vector2(x, y), t);
            }
        }
    }

    /// <summary>
    /// Generate a bubble at the given position, using the indexed prefab
    /// </summary>
    /// <param name="pos">Starting position</param>
    /// <param name="i">Prefab index</param>
    private void CreateBubble(Vector2 pos, int i)
    {
        Transform b = Instantiate(bubblePrefab[i], pos, Quaternion.identity) as Transform;

        Rigidbody2D rb = b.GetComponent<Rigidbody2D>();
        // Bubbles start moving upward at 3 units per second.
        rb.velocity = Vector2.up * 3;
    }
}
