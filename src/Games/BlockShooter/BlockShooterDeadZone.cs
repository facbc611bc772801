/*
 * Ends the game when an attached bubble stays inside this trigger zone: each stay schedules a
 * check one second later, which sets the public gameOver flag that the shooter controls and game
 * logic poll.
 */
using UnityEngine;

public class BlockShooterDeadZone : MonoBehaviour {

    public bool gameOver;
    private BlockShooterBubble deadzoneBsb;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerStay2D(Collider2D col)
    {
        if(col.tag == "bubble")
        {
            BlockShooterBubble b = col.GetComponent<BlockShooterBubble>();
            if(b.IsAttached())
            {
                deadzoneBsb = b;
                // This runs on every physics step the bubble stays inside, so each step schedules
                // another delayed call.
                Invoke("TriggerGameOver", 1.0f);
            }
        }
    }

    private void TriggerGameOver()
    {
        if(deadzoneBsb != null)
        {
            gameOver = true;
            transform.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0, 0.5f);
        }
    }
}
