using System;
using System.Collections.Generic;
using Facebook.Unity;
using GameSparks.Api.Requests;
using UnityEngine;

/// <summary>
/// Persistent Facebook sign-in and share. Login signs in with Facebook, then with the game server by
/// the access token, and only then marks NetworkManager logged in.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    public static FacebookManager THIS = null;

    const string ShareUrl = "https://studio.example/game";

    private Action shareCallback;

    void Awake()
    {
        if (THIS == null)
        {
            THIS = this;
        }
        else if (THIS != this)
        {
            Destroy(gameObject);
        }
    }

    public void CallFBLogin()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(CallFBLogin);
            return;
        }
        FB.LogInWithReadPermissions(new List<string> { "public_profile" }, OnFacebookLogin);
    }

    void OnFacebookLogin(ILoginResult result)
    {
        if (!FB.IsLoggedIn)
        {
            Debug.Log("Facebook login failed: " + result.Error);
            return;
        }
        new FacebookConnectRequest().SetAccessToken(AccessToken.CurrentAccessToken.TokenString).Send(response =>
        {
            if (response.HasErrors)
            {
                // Stays signed out of both, so the buttons keep showing login.
                Debug.Log("Server sign-in failed: " + response.Errors.JSON);
                FB.LogOut();
                return;
            }
            NetworkManager.THIS.SetLoggedIn(true);
        });
    }

    public void CallFBLogout()
    {
        FB.LogOut();
        new EndSessionRequest().Send(null);
        NetworkManager.THIS.SetLoggedIn(false);
    }

    /// <summary>
    /// The callback runs once a share has been posted.
    /// </summary>
    public void SetShareCallback(Action callback)
    {
        shareCallback = callback;
    }

    public void Share()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(Share);
            return;
        }
        FB.ShareLink(new Uri(ShareUrl), callback: result =>
        {
            if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
            {
                Debug.Log("Share failed: " + result.Error);
                return;
            }
            Debug.Log("Shared as post " + result.PostId);
            shareCallback?.Invoke();
        });
    }
}
