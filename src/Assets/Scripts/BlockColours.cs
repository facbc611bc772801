/*
 * Defines four block colours and a struct pairing a Block with one.
 */
using UnityEngine;
using BBBInterface;

public enum BlockColours {
    Red,
    Green,
    Blue,
    Yellow
}

public struct ColouredBlock {
    public Block block;
    public BlockColours colour;
}
