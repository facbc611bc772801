/*
 * A physics bubble that links to touching bubbles with FixedJoint2D and pops in a chain once it is
 * joined to two or more bubbles of its own colour. On contact it joins the other bubble and any
 * same-colour bubble within 1 unit, and then both sides run CheckDestroy. DestroyBubble spreads
 * through same-colour links and staggers each Explode by the static balloonNum, which Update
 * resets every frame. A bubbleSticker surface holds the bubble, bubbleKiller destroys it, and
 * falling below y = -5 pops it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockShooterBubble : MonoBehaviour {

	/// <summary>
	/// Shared by all bubbles: it counts the pops started in the current chain so each gets a longer
	/// delay. Every bubble's Update resets it to 0 each frame.
	/// </summary>
	public static int balloonNum = 0;

	bool destroyed;
	bool stuck;
	bool attached;
	SpriteRenderer sr;

	public Color color;

	public Transform ptcls;
	public AudioClip[] popSfx;
	public Transform scorePopup;

	List<BlockShooterBubble> connected = new List<BlockShooterBubble>();

	// Use this for initialization
	void Start () {
		sr = transform.GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		balloonNum = 0;

		if (transform.position.y < -5.0f) {
			Explode();
		}

		// A bubble falling faster than 1 unit per second is no longer treated as attached.
		if (transform.GetComponent<Rigidbody2D>().velocity.y < -1.0f) {
			attached = false;
		}
	}

	void OnCollisionEnter2D(Collision2D col) {
		BlockShooterBubble bsb = col.transform.GetComponent<BlockShooterBubble>();

		// if other is a bubble
		if (bsb) {
			// and we haven't already connected to it
			if (!connected.Contains(bsb)) {
				GlobalLogger.logger.Log(ToString() + " bubble connecting to " + bsb.ToString() + " bubble");
				JoinBubbles(bsb);

				BlockShooterBubble[] bsbs = FindObjectsOfType<BlockShooterBubble>();
				GlobalLogger.logger.Log("There are " + bsbs.Length + " bubbles remaining");
				foreach (BlockShooterBubble b in bsbs) {
					// Also joins nearby bubbles of the same colour, so a group links up even when
					// only one of them made contact.
					if (ColoursEqual(color, b.color) && b != this && b != bsb && !connected.Contains(b)) {
						float dist = Vector2.Distance(transform.position, b.transform.position);
						if (dist < 1) {
							GlobalLogger.logger.Log("Found a " + ToString() + " close by; joining");
							JoinBubbles(b);
						}
					}
				}
			}
		} else if (col.gameObject.tag == "bubbleSticker") {
			if (!stuck) {
                    GlobalLogger.logger.Log("Bubble stuck to sticky surface");
				FixedJoint2D joint = gameObject.AddComponent<FixedJoint2D>();
				joint.connectedBody = col.rigidbody;
				stuck = true;
				transform.GetComponent<Rigidbody2D>().gravityScale = 0.5f;
			}
		} else if (col.gameObject.tag == "bubbleKiller") {
			GlobalLogger.logger.Log("Hit a bubbleKiller object so we dead");
			Destroy(gameObject);
		}
	}

	public void CheckDestroy() {
		if (connected.Count >= 2) {
			int colourConnected = 0;
			foreach (BlockShooterBubble taggedBsb in connected) {
				if (taggedBsb.sr && sr && ColoursEqual(taggedBsb.color, color)) {
					colourConnected += 1;
				}
			}
						
			// Two same-colour links plus this bubble make a group of three, which starts the chain
			// pop.
			if (colourConnected >= 2) {
				GlobalLogger.logger.Log("There are " + colourConnected + " " + ToString() + " bubbles connected. Destroying them");
				DestroyBubble();
			}
		}
	}

	public void AddConnected(BlockShooterBubble bsb) {
		if (bsb) {
			if (!connected.Contains(bsb)) {
				connected.Add(bsb);
			}

			if (!stuck) {
				stuck = true;
				transform.GetComponent<Rigidbody2D>().gravityScale = 0.5f;
			}
		}		
	}

	void JoinBubbles(BlockShooterBubble otherBsb) {
		FixedJoint2D joint = gameObject.AddComponent<FixedJoint2D>();
		joint.connectedBody = otherBsb.transform.GetComponent<Rigidbody2D>();
		// With auto-configure off, the anchor is set to the current offset, so the joint holds the
		// bubbles where they touched.
		Vector2 dif = otherBsb.transform.position - transform.position;
		joint.autoConfigureConnectedAnchor = false;
		joint.anchor = dif;
		attached = true;
		otherBsb.attached = true;
		AddConnected(otherBsb);
		otherBsb.AddConnected(this);
		CheckDestroy();
		otherBsb.CheckDestroy();
	}

	public void DestroyBubble() {
		if (!destroyed) {
			destroyed = true;

			// A chain runs within one frame, so the nth bubble pops 0.1 * n seconds later; a chain
			// of three pops at 0, 0.1 and 0.2 s. The destroyed flag stops the two-way links from
			// recursing back.
			Invoke("Explode", 0.1f * balloonNum );
			if (balloonNum == 0) {
				BlockShooterLogic.instance.TriggerAnim();
			}
			++balloonNum;
			
			foreach (BlockShooterBubble taggedBsb in connected) {
				if (taggedBsb.sr && sr && ColoursEqual(taggedBsb.color, color)) {
					taggedBsb.DestroyBubble();
				}
			}
            
		}
	}

	void Explode() {
		if (ptcls) {
			Instantiate(ptcls, transform.position, Quaternion.identity);
		}
		if (scorePopup) {
			Instantiate(scorePopup, transform.position, Quaternion.identity);
		}
		
		BlockShooterLogic.score += 100;
		SoundManager.instance.RandomiseSfx(popSfx);
		Destroy(gameObject);
	}

	public bool IsStuck() {
		return stuck;
	}

	public bool IsAttached() {
		return attached;
	}

	bool ColoursEqual(Color c1, Color c2) {
		float thres = 0.05f;
		float rDist = Mathf.Abs(c1.r - c2.r);
		float gDist = Mathf.Abs(c1.g - c2.g);
		float bDist = Mathf.Abs(c1.b - c2.b);

		if (rDist < thres && gDist < thres && bDist < thres) {
			return true;
		}
		
		return false;
	}

	public override string ToString() {
		if (color == new Color(1, 0, 0)) {
			return "red";
		} else if (color == new Color(0, 0, 1)) {
			return "blue";
		} else if (color == new Color(1, 1, 0)) {
			return "yellow";
		}

		return "unknown";
	}
}
