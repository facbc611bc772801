/*
 * Moves a coloured bullet in a straight line each frame and removes it once it passes x = 10;
 * enemies compare its colourCode with their own to decide whether it hurts them.
 */
using UnityEngine;

public class BlockyDefenderBullet : MonoBehaviour {

    public Vector2 velocity;
    public int colourCode = 1;
    private SpriteRenderer sr;

    private void Awake()
    {
        // Awake runs during Instantiate, so the cannon can call SetColour right after spawning and
        // find sr ready.
        sr = transform.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update () {
        transform.position += (Vector3)velocity * Time.deltaTime;

        // Destroy when off screen
        if(transform.position.x > 10)
        {
            Destroy(gameObject);
        }
	}

    public void SetColour(int cc)
    {
        colourCode = cc;
        // Codes 0 to 3 map to white, red, blue and yellow; any other code is stored but leaves the
        // tint unchanged.
        if(sr)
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

    public void Kill()
    {
        Destroy(gameObject);
    }
}
