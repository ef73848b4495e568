// Stand-in for the fortune wheel plug-in's manager (not its code): TurnWheel spins the wheel, and
// IsStarted holds for SpinDuration seconds of game time.
using UnityEngine;

public class FortuneWheelManager : MonoBehaviour
{
    public const float SpinDuration = 4f;

    float stopsAt = float.NegativeInfinity;

    public bool IsStarted => Time.time < stopsAt;

    /// <summary>Starts a spin unless one is running.</summary>
    public void TurnWheel()
    {
        if (!IsStarted) stopsAt = Time.time + SpinDuration;
    }
}
