/*
 * Each frame reads how many blue, red and yellow blocks player 1 holds, tints a sprite with the
 * leading colour and pushes the bootle body toward the target for that colour.
 */
using UnityEngine;

public class BlockyGameLogic : MonoBehaviour {

    public SpriteRenderer sprite;
    public Transform blueTarget;
    public Transform redTarget;
    public Transform yellowTarget;
    public Rigidbody2D bootle;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        int b = KinectData.instance.GetBlocks(1, "blue").Count;
        int r = KinectData.instance.GetBlocks(1, "red").Count;
        int y = KinectData.instance.GetBlocks(1, "yellow").Count;

        Transform target = null;

        Color colour = Color.white;
        if (b + r + y > 0)
        {
            colour = Color.blue;
            target = blueTarget;
            // Red or yellow wins only when it is strictly greater than both others, so ties stay
            // blue: r = 2, b = 2, y = 1 gives blue.
            if (r > b && r > y)
            {
                colour = Color.red;
                target = redTarget;
            }
            if (y > b && y > r)
            {
                colour = Color.yellow;
                target = yellowTarget;
            }
        }
        
        sprite.color = colour;

        if(target)
        {
            Vector2 dif = (Vector2)target.position - bootle.position;

            // The force grows with distance but is capped at 50: a target 0.5 units away gives 20,
            // while 2 units gives 80, which is clamped to 50.
            dif *= 40.0f;

            dif = Vector2.ClampMagnitude(dif, 50);

            bootle.AddForce(dif);
        }        
    }
}
