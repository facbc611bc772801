using UnityEngine;

// Marker component: bootles carrying it can be captured
public class EnableBootleCapture : MonoBehaviour
{
}
