/*
 * Idles until a Player-tagged object comes within 7 units, then keeps pushing itself toward that
 * target. Once within 7 units of the goal, it switches its target to the goal and lets itself come
 * closer.
 */
using UnityEngine;

public class FlapperFollower : MonoBehaviour
{
	public Transform target; //bird
	public Transform goal; //nest

	Rigidbody2D rb2d;

	bool following = false;

	float range = 5;
	// Use this for initialization
	void Start ()
	{
		rb2d = transform.GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!following)
		{
			GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");
			foreach(GameObject p in gos)
			{
				if(Vector3.Distance(p.transform.position, transform.position) < 7)
				{
					following = true;
					target = p.transform;
				}
			}		
		}
		else
		{
			Vector2 dirToTarget = (target.position - transform.position); 
			float mag = dirToTarget.magnitude;

			dirToTarget.Normalize();
			// The force is 10 plus the distance squared, capped at 30. At 3 units it is 19; at 5
			// units it would be 35, so it is capped to 30.
			dirToTarget *= (10+mag*mag);
			dirToTarget = Vector2.ClampMagnitude(dirToTarget, 30);

			// There is no push inside range: 5 units while following the player, and 2 once
			// heading for the goal.
			if(mag < range)
			{
				dirToTarget = Vector2.zero;
			}

			rb2d.AddForce(dirToTarget);

		
			if(Vector3.Distance(goal.position, transform.position) < 7  )
			{
				target = goal;
				range = 2;
			}
		}
	}
}
