// Stand-in for Simple Android Notifications (not its code): the device's local notifications. The
// game only cancels them all, and nothing schedules one here, so there is nothing to cancel.
namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        public static void CancelAll() { }
    }
}
