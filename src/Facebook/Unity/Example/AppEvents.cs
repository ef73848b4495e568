/*
 * Debug menu button that logs an UnlockedAchievement Facebook app event with a description
 * parameter. It updates the status text and adds a log line pointing to the app's analytics page.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;
    using UnityEngine;

    internal class AppEvents : MenuBase {
        protected override void GetGui () {
            if (this.Button ("Log FB App Event")) {
                Status = "Logged FB.AppEvent";
                var parameters = new Dictionary<string, object> ();
                parameters [AppEventParameterName.Description] = "Clicked 'Log AppEvent' button";
                FB.LogAppEvent (
                    AppEventName.UnlockedAchievement,
                    null,
                    parameters);
                LogView.AddLog ("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
