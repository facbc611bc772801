using UnityEngine;

/// <summary>
/// Same as WaitForSeconds but ignores Time.timeScale
/// </summary>
public class WaitForSecondsRealtime : CustomYieldInstruction
{
    private float waitTime;

    public WaitForSecondsRealtime(float time)
    {
        // The deadline is fixed at construction, so the wait counts from creation, not from the
        // first yield.
        waitTime = Time.realtimeSinceStartup + time;
    }

    public override bool keepWaiting
    {
        get { return Time.realtimeSinceStartup < waitTime; }
    }
}
