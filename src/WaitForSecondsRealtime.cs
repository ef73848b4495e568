/*
 * Coroutine wait measured in real seconds, so Time.timeScale does not affect it. Created at 10.0
 * with time 2, it waits until realtime 12.0.
 */
using UnityEngine;

public class WaitForSecondsRealtime : CustomYieldInstruction
{
    private float waitUntilTime;

    public WaitForSecondsRealtime(float time)
    {
        waitUntilTime = Time.realtimeSinceStartup + time;
    }

    public override bool keepWaiting
    {
        get
        {
            return Time.realtimeSinceStartup < waitUntilTime;
        }
    }
}
