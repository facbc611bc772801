/*
 * MakeThings spawns ten capsule primitives at random integer x and y positions from -5 to 4.
 */
using System;
using UnityEngine;
using BBBInterface;

public class TestScript : MonoBehaviour {
    public bool live;

    public void MakeThings() {
        for (int i = 0; i < 10; i++) {
            GameObject g = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            g.transform.position = new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5,5));
        }
    }

}
