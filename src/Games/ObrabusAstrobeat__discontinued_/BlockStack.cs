/*
 * Holds a list of ColouredBlock objects with a block count, found and lost counters and two flags,
 * all starting empty, zero or false.
 */
using UnityEngine;
using System.Collections.Generic;

    public class BlockStack {
    public int numBlocks;
    public List<ColouredBlock> blocks;
    public int foundCount;
    public int lostCount;
    public bool processed;
    public bool valid;
    public BlockStack() {
        numBlocks = 0;
        blocks = new List<ColouredBlock>();
        foundCount = 0;
        lostCount = 0;
        processed = false;
        valid = false;
    }
}
