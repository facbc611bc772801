using BBBInterface;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives one player's cannon: fires the colour held up, waits for the bubble to stick and the hand
/// to drop, then re-aims.
/// </summary>
public class BlockShooterControls : MonoBehaviour
{
    public BlockShooterDeadZone bsdz;
    public BlockShooterCeiling ceiling;

    public Transform[] bubblePrefab;
    public Transform bubbleShootPtcl;
    private BlockShooterBubble bsb;
    private bool shoot;
    private int shots;

    public AudioClip shootSfx;
    public AudioClip moveSfx;

    public int playerNum = 1;

    // Use this for initialization
    void Start()
    {
        // Started by name so Update can stop it by name; StopCoroutine(string) only stops
        // coroutines started with a string.
        StartCoroutine("ControlLoop");
    }

    // Update is called once per frame
    void Update()
    {
        // Once the dead zone reports game over, the control loop is stopped and no further shots
        // are taken.
        if (bsdz.gameOver)
        {
            StopCoroutine("ControlLoop");
        }
    }

    private IEnumerator ControlLoop()
    {
        // Each pass is one shot: fire, wait for a lowered hand and a stuck bubble, then reset and
        // re-aim.
        while (true)
        {
            // Wait for the player to raise their hand
            while (!shoot)
            {
                if (HandUp())
                {
                    Color blockColor = KinectData.instance.GetColourInHandL(playerNum);
                    // The colour is read from the same hand that HandUp tests, picked by the
                    // handedness flag.
                    if (!KinectData.instance.GetRightHanded(playerNum))
                    {
                        blockColor = KinectData.instance.GetColourInHandR(playerNum);
                    }

                    // Colours are compared exactly, so only pure red, blue or yellow from the
                    // tracker fire. Prefab indices are red 0, yellow 1, blue 2, and bubblePrefab
                    // must be ordered to match.
                    if (Input.GetKeyDown("r") || blockColor == new Color(1, 0, 0))
                    {
                        GlobalLogger.logger.Log($"Player {playerNum} is holding up a red block. Firing red bubble");

                        Shoot(0);
                    }
                    if (Input.GetKeyDown("b") || blockColor == new Color(0, 0, 1))
                    {
                        GlobalLogger.logger.Log($"Player {playerNum} is holding up a blue block. Firing blue bubble");

                        Shoot(2);
                    }
                    if (Input.GetKeyDown("y") || blockColor == new Color(1, 1, 0))
                    {
                        GlobalLogger.logger.Log($"Player {playerNum} is holding up a yellow block. Firing yellow bubble");

                        Shoot(1);
                    }
                }

                yield return null;
            }

            // Wait for the bubble to stick to the ceiling or another bubble
            while (HandUp() || !bsb.IsStuck())
            {
                yield return null;
            }

            GlobalLogger.logger.Log($"Player {playerNum} lowered hand. Rotating canon");

            // Reset the canon
            yield return StartCoroutine(Reset());

            yield return null;
        }
    }

    /// <summary>
    /// Sets the rotation to point towards the mouse position
    /// </summary>
    private void GetRotation()
    {
        // get the mouse position
        Vector2 mousePos = Input.mousePosition;

        // convert to centre (0,0) viewport
        mousePos -= 0.5f * (new Vector2(Screen.width, Screen.height));

        // convert to wold space
        float worldUnitPerPx = 2 * Camera.main.orthographicSize / Screen.height;
        mousePos *= worldUnitPerPx;

        // vector to mouse
        Vector2 screenPos = transform.position;
        Vector2 dif = mousePos - screenPos;

        // angle to mouse
        float rotationZ = Mathf.Atan2(-dif.x, dif.y) * Mathf.Rad2Deg;

        // set sprite rotation
        transform.localRotation = Quaternion.Euler(0, 0, rotationZ);
    }

    /// <summary>
    /// Given the bubble index, shoot that type of bubble from the canon
    /// </summary>
    /// <param name="i"></param>
    private void Shoot(int i)
    {
        // create shooting particle
        Transform ptcl = Instantiate(bubbleShootPtcl, transform.position, Quaternion.identity) as Transform;

        // Point forward
        ptcl.forward = transform.up;

        // create bubble
        Transform b = Instantiate(bubblePrefab[i], transform.position, Quaternion.identity) as Transform;

        // get the bsb component
        bsb = b.GetComponent<BlockShooterBubble>();

        Rigidbody2D rb = b.GetComponent<Rigidbody2D>();
        // Launches along the barrel's up axis at 6 units per second.
        rb.velocity = transform.up * 6;

        // Play sound
        if (shootSfx)
        {
            SoundManager.instance.PlaySfx(shootSfx);
        }

        // indicate the player took a shot
        shoot = true;
    }

    /// <summary>
    /// Randomly rotate the cannon, to a given range
    /// </summary>
    /// <returns></returns>
    private IEnumerator RotateCannon()
    {
        // Random rotation of cannon
        float angle = -45 + Random.value * 90;

        // Find all the child bubbles
        BlockShooterBubble[] bsbs = FindObjectsOfType<BlockShooterBubble>();

        bool low = false;

        foreach (BlockShooterBubble b in bsbs)
        {
            // Any bubble below y = -1 counts as close to the player's line.
            if (b.transform.position.y < -1)
            {
                low = true;
                break;
            }
        }

        // If there are around 10, or bubbles are close to the player
        if (bsbs.Length < 10 || low)
        {
            if(bsbs.Length > 0)
            {
                if (low)
                {
                    GlobalLogger.logger.Log("Targetting a specific bubble because we are close to the line");
                }
                else
                {
                    GlobalLogger.logger.Log($"Targetting a specific bubble because there are {bsbs.Length} bubbles left");
                }

                // Pick a bubble at random
                int i = Random.Range(0, bsbs.Length);

                GlobalLogger.logger.Log($"Targetted a {bsbs[i].ToString()} bubble");

                // Turn the cannon towards that bubble
                Vector2 dif = (Vector2)bsbs[i].transform.position - (Vector2)transform.position;
                // Atan2(-x, y) gives degrees from straight up, positive anticlockwise, which
                // matches a Z rotation of the up axis. For example, a target directly left at (-1,
                // 0) gives 90.
                angle = Mathf.Atan2(-dif.x, dif.y) * Mathf.Rad2Deg;
            }
        }
        


        // localEulerAngles returns 0..360, while the target may be negative. LerpAngle takes the
        // shorter way round, so 350 to 10 passes through 0.
        float oldAngle = transform.localEulerAngles.z;

        GlobalLogger.logger.Log($"Rotating canon from {oldAngle} to {angle} degrees");

        // Rotate the canon to it's new value. Play a sfx
        SoundManager.instance.PlaySfx(moveSfx);

        float t = 0;
        // The sweep takes about one second of frame time.
        while (t < 1)
        {
            transform.localRotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(oldAngle, angle, t));
            yield return null;
            t += Time.deltaTime;
        }

        // Set final angle
        transform.localRotation = Quaternion.Euler(0, 0, angle);
    }

    /// <summary>
    /// Is the player's hand above they're shoulder?
    /// </summary>
    /// <returns></returns>
    private bool HandUp()
    {
        // The hand counts as up when it is higher than the same-side shoulder on the tracker's y
        // axis.
        if (KinectData.instance.GetRightHanded(playerNum))
        {
            return KinectData.instance.GetHandPosL(playerNum).y > KinectData.instance.GetShoulderPosL(playerNum).y;
        }

        return KinectData.instance.GetHandPosR(playerNum).y > KinectData.instance.GetShoulderPosR(playerNum).y;
    }

    /// <summary>
    /// Reset the cannon to a random rotation and indicate that the player can now shoot again
    /// </summary>
    /// <returns></returns>
    private IEnumerator Reset()
    {
        // Wait a bit
        yield return new WaitForSeconds(0.5f);

        // Record the shot
        shots++;

        GlobalLogger.logger.Log($"Player has taken {shots} shots");

        // Check if we need to move the ceiling down
        if ((shots % 5) == 0 && ceiling)
        {
            GlobalLogger.logger.Log($"Moving the ceiling down");
            ceiling.MoveDown();
        }

        // Rotate the barrel
        yield return StartCoroutine(RotateCannon());

        // Player can shoot again
        shoot = false;

        GlobalLogger.logger.Log($"Finished rotating the canon. Player can now choose a colour");

        // No bubble
        bsb = null;

        yield return null;
    }
}
