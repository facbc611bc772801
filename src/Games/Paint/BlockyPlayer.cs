/*
 * Walks an object through a maze one unit at a time by following walls. While idle, it casts
 * one-unit rays ahead and to each side and picks a direction. It then starts a coroutine that
 * lerps it one unit, and the moving flag blocks new decisions until that step ends.
 */
using UnityEngine;
using System.Collections;

public class BlockyPlayer : MonoBehaviour {

    Vector2 movement = new Vector2(1, 0);
    bool moving;
    float hitTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        hitTime -= Time.deltaTime;

        float d = 1;

        // Rotates the heading clockwise, so a heading of (1, 0) gives right as (0, -1).
        Vector2 right = new Vector2(movement.y, -movement.x);

        if (!moving)
        {
            int bias = 0;

            // if theres no wall on the right and there is on the left, go right
            // if theres a wall on the right and the left, reverse direction
            RaycastHit2D hit = Physics2D.Raycast(transform.position, movement, d);
            RaycastHit2D hitRight = Physics2D.Raycast(transform.position, right, d);
            RaycastHit2D hitLeft = Physics2D.Raycast(transform.position, -right, d);

            do
            {
                bias++;
                hit = Physics2D.Raycast(transform.position, movement, d);
                hitRight = Physics2D.Raycast(transform.position, right, d);
                hitLeft = Physics2D.Raycast(transform.position, -right, d);
                // Turns right into any opening first. Otherwise, at a wall ahead it turns left, or
                // reverses in a dead end. This repeats until the path ahead is clear, giving up
                // after 100 tries.
                if (!hitRight)
                {
                    movement = right;
                }
                else if (hit)
                {
                    if (hitLeft)
                    {
                        movement = -movement;
                    }
                    else
                    {
                        movement = -right;
                    }
                }
                hit = Physics2D.Raycast(transform.position, movement, d);
            } while (hit && bias < 100);

            Debug.Log(bias);

            StartCoroutine(MoveTo((Vector2)transform.position + movement));
        }
    }

    IEnumerator MoveTo(Vector2 target)
    {
        moving = true;
        Vector2 start = transform.position;
        float t = 0;

        while (t < 1)
        {
            Vector2 p = Vector2.Lerp(start, target, t);
            
            transform.position = p;
            yield return null;
            // t rises by deltaTime, so each one-unit step takes about one second.
            t += Time.deltaTime * 1;
        }

        // Snaps to the exact target because the last lerp stops short of t = 1, which keeps each
        // step exactly one unit long.
        transform.position = target;
        moving = false;
    }
}
