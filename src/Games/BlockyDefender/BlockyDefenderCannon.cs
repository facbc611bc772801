using UnityEngine;

/// <summary>
/// Fires a bullet in its own colour every shootInterval seconds while colourCode is above 0.
/// </summary>
public class BlockyDefenderCannon : MonoBehaviour {

    private int colourCode;
    private SpriteRenderer sr;
    public Transform bulletPrefab;
    private float shootInterval = 1.0f;
    private float shootTimer;

    private void Awake()
    {
        sr = transform.GetComponent<SpriteRenderer>();
    }
    
    // Update is called once per frame
    void Update () {
        // If we have a colour, shoot it
        if(colourCode > 0)
        {
            // Create a bullet that moves to the left
            shootTimer += Time.deltaTime;
            // The timer resets to 0 rather than subtracting the interval, so leftover time is
            // dropped and the gap can run slightly over one second.
            if(shootTimer > shootInterval)
            {
                Shoot();
                shootTimer = 0;
            }
        }
	}

    private void Shoot()
    {
        // Create a bullet
        Transform b = Instantiate(bulletPrefab, transform.position, Quaternion.identity) as Transform;

        BlockyDefenderBullet bdb = b.GetComponent<BlockyDefenderBullet>();
        if(bdb)
        {
            bdb.SetColour(colourCode);
        }
    }

    /// <summary>
    /// A code outside 0..3 leaves the sprite colour unchanged but still fires if it is above 0.
    /// </summary>
    public void SetColour(int cc)
    {
        colourCode = cc;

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
