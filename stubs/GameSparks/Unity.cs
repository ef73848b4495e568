// Stand-in for the GameSparks SDK's engine side (not its code): the platform component the game adds
// at start (answers already arrive through the main loop, so it holds nothing) and the settings,
// whose PreviewBuild tells the game to show its preview label.
using UnityEngine;

namespace GameSparks.Platforms
{
    public class DefaultPlatform : MonoBehaviour { }
}

namespace GameSparks.Unity
{
    public class GameSparksSettings : ScriptableObject
    {
        public static bool PreviewBuild { get; set; }

        internal static void Reset() => PreviewBuild = false;
    }
}
