/*
 * Moves an enemy by its velocity each frame and checks every bullet in the scene by distance; a
 * bullet within 0.6 units is removed and costs the enemy one health only when their colour codes
 * match, so an enemy with the default health of 3 dies on its third matching hit.
 */
using UnityEngine;

public class BlockyDefenderEnemy : MonoBehaviour {

    private SpriteRenderer sr;

    public Vector2 velocity;

    public int colourCode = 1;
    public float health = 3;

    private void Awake()
    {
        sr = transform.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update () {
        transform.position += (Vector3)velocity * Time.deltaTime;

        // collision detection
        Vector2 enemyPosition = transform.position;
        foreach(BlockyDefenderBullet b in FindObjectsOfType<BlockyDefenderBullet>())
        {
            Vector2 bulletPosition = b.transform.position;
            float d = Vector2.Distance(enemyPosition, bulletPosition);
            // if close, do something
            if(d < 0.6f)
            {
                // if its the right colour, kill us
                if(colourCode == b.colourCode)
                {
                    Hurt();
                    b.Kill();
                }                
            }
        }
	}

    private void Hurt()
    {
        health--;
        // Because the test is <= 0, fractional health also ends the enemy; a health of 3 reaches 0
        // after three hits.
        if(health <= 0)
        {
            Destroy(gameObject);
        }
    }

    public void SetColour(int cc)
    {
        colourCode = cc;

        // sr is cached in Awake, so the colour can be set right after Instantiate; codes outside 0
        // to 3 keep the current tint.
        if (sr)
        {
            // No colour
            if (colourCode == 0)
            {
                sr.color = Color.white;
            }

            // Red
            if (colourCode == 1)
            {
                sr.color = Color.red;
            }

            // Blue
            if (colourCode == 2)
            {
                sr.color = Color.blue;
            }

            // yellow
            if (colourCode == 3)
            {
                sr.color = Color.yellow;
            }
        }
    }
}
