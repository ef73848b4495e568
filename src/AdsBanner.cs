/*
 * Opens an external link for an in-house banner or a social page, choosing between an app deep
 * link and a web address. Each public method asks the Android package manager whether the target
 * app is installed, opens the app link if it is and the browser URL otherwise.
 */
using UnityEngine;

public class AdsBanner : MonoBehaviour
{
    public bool ForOnline;
    public string PackageName;
    public string AppUrl;
    public string BrowserUrl;

    private void Start()
    {
    }

    /// <summary>
    /// Open the ads appUrl in another app instead of browser
    /// </summary>
    public void OpenAdsUrl()
    {
        // The app link is used only when a package name is set and that package is installed; an
        // empty PackageName always falls back to BrowserUrl.
        if (!string.IsNullOrEmpty(PackageName) && checkPackageAppIsPresent(PackageName))
        {
            Application.OpenURL(AppUrl);
        }
        else
        {
            Application.OpenURL(BrowserUrl);
        }
    }

    /// <summary>
    /// Each social link follows the same rule as OpenAdsUrl, with the package name and both
    /// addresses fixed in code.
    /// </summary>
    public void LinkToFb()
    {
        if (checkPackageAppIsPresent("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/000000000000000");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/pg/ExampleStudio/");
        }
    }

    public void LinkToIg()
    {
        if (checkPackageAppIsPresent("com.instagram.android"))
        {
            Application.OpenURL("instagram://user?username=examplestudio");
        }
        else
        {
            Application.OpenURL("https://www.instagram.com/ExampleStudio");
        }
    }

    public void LinkToTwitter()
    {
        if (checkPackageAppIsPresent("com.twitter.android"))
        {
            Application.OpenURL("twitter://user?screen_name=ExampleStudio");
        }
        else
        {
            Application.OpenURL("https://www.twitter.com/ExampleStudio");
        }
    }

    /// <summary>
    /// Reads the installed package list through the Android JNI bridge, so it works only on an
    /// Android player; the scan is linear and returns true at the first package name that compares
    /// equal.
    /// </summary>
    private bool checkPackageAppIsPresent(string package)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject installedPackages = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);

        int packageCount = installedPackages.Call<int>("size");

        for (int i = 0; i < packageCount; i++)
        {
            AndroidJavaObject packageInfo = installedPackages.Call<AndroidJavaObject>("get", i);
            string packagename = packageInfo.Get<string>("packageName");
            if (packagename.CompareTo(package) == 0)
                return true;
        }

        return false;
    }
}
