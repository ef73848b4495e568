// Stand-in for the internet connection watcher (not its code): whether the device is online and
// the event on a change. This machine has no network, so it starts offline; the host and tests
// change it with SetAvailable.
using System;

namespace Assets.Scripts
{
    public static class InternetConnection
    {
        public static bool IsAvailable { get; private set; }

        public static event Action<bool> IsAvailableChanged;

        public static void SetAvailable(bool available)
        {
            if (IsAvailable == available) return;
            IsAvailable = available;
            IsAvailableChanged?.Invoke(available);
        }

        internal static void Reset()
        {
            IsAvailable = false;
            IsAvailableChanged = null;
        }
    }
}
