/*
 * Debug menu button that asks the Facebook SDK to refresh the access token, passing the result to
 * HandleResult.
 */
namespace Facebook.Unity.Example {
    using UnityEngine;

    internal class AccessTokenMenu : MenuBase {
        protected override void GetGui () {
            if (this.Button ("Refresh Access Token")) {
                FB.Mobile.RefreshCurrentAccessToken (this.HandleResult);
            }
        }
    }
}
