/*
 * Demo menu that requests the app link data, and on mobile only also fetches deferred app link
 * data, passing each result to HandleResult.
 */
using UnityEngine;
using Facebook.Unity;

namespace Facebook.Unity.Example
{
    class AppLinks : MenuBase
    {

        protected override void GetGui()
        {
            if (this.Button("Get App Link"))
            {
                FB.GetAppLink(this.HandleResult);
            }

            if (Constants.IsMobile)
            {
                if (this.Button("Fetch Deferred App Link"))
                {
                    FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
                }
            }
        }
    }
}
