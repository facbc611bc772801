/*
 * Explode makes the body dynamic, sends it away from the world origin at a speed equal to its
 * distance from it, and spins it at 90 to 179 degrees per second in a random direction.
 */
using UnityEngine;

public class BlockFillCell : MonoBehaviour {

    Rigidbody2D rb2d;

    void Start() {
        rb2d = transform.GetComponent<Rigidbody2D>();   
    }

    void Update() {
    }

    public void Explode() {
        rb2d.isKinematic = false;
        Vector2 impulseDir = transform.position;
        rb2d.velocity = impulseDir;
        float sign = 1f;
        if (Random.value < 0.5f) {
            sign = -1f;
        }
        rb2d.angularVelocity = Random.Range(90, 180) * sign;
    }
}
