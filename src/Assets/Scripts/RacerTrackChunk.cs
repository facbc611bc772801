/*
 * Serializable holders for a prefab with a colour, and a chunk image with a difficulty range.
 */
using UnityEngine;

[System.Serializable]
public class RacerTrackItem
{
    public Transform prefab;
    public Color color;
}

[System.Serializable]
public class RacerTrackChunk
{
    public Texture2D image;
    public int minDifficulty;
    public int maxDifficulty;
}
