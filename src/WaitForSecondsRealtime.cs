using UnityEngine;

public class WaitForSecondsRealtime : CustomYieldInstruction
{
    private float waitTime;

    public WaitForSecondsRealtime(float time)
    {
        // The deadline is fixed at construction on the unscaled clock, so it still elapses while
        // Time.timeScale is 0.
        waitTime = Time.realtimeSinceStartup + time;
    }

    public override bool keepWaiting
    {
        get
        {
            return Time.realtimeSinceStartup < waitTime;
        }
    }
}
