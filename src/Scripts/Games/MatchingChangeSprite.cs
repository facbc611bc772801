/*
 * Gives the sprite a random pick from sprites on Start; the array must not be empty.
 */
using UnityEngine;

public class MatchingChangeSprite : MonoBehaviour {

	public Sprite[] sprites;

	// Use this for initialization
	void Start () {
	
		transform.GetComponent<SpriteRenderer>().sprite = this.sprites[Random.Range(0, this.sprites.Length)];
	}
}
