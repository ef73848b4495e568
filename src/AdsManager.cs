/*
 * Drives the game's ad networks: Unity Ads for skippable and rewarded videos, and Google Mobile
 * Ads for a bottom smart banner and an interstitial. Showing the banner also starts
 * AdsBannerManager's in-house rotation and shrinks the main camera's viewport so the game renders
 * above the banner; hiding it restores a full or 9:16 letterboxed viewport. AdBannerHeight is
 * written here and read by AdsBannerManager to scale its canvas. Premium members get no banner,
 * and their video requests report Finished without playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using Facebook.Unity;
using System;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;
    /// <summary>
    /// Guards ShowBannerAd and HideBannerAds so each acts only once per show or hide.
    /// </summary>
    private bool isShowingBanner = false;

    public const string gameID = "YOUR_UNITY_ADS_GAME_ID";
    public const string bannerID = "YOUR_ADMOB_BANNER_ID";
    public const string interstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
    private BannerView _bannerView;

    public int AdBannerHeight;

    private InterstitialAd interstitial;
    private delegate void ResultCallback();

    /// <summary>
    /// Callbacks of the latest ShowAd call; a new call replaces them, so only its handlers receive
    /// the next result.
    /// </summary>
    private ResultCallback FinishCallback;
    private ResultCallback SkippedCallback;
    private ResultCallback FailedCallback;

    void OnEnable()
    {
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        // The false argument initialises Unity Ads outside test mode.
        Advertisement.Initialize(gameID, false);
    }

    /// <summary>
    /// Shows the interstitial loaded during gameplay, or else a skippable video once one is ready.
    /// </summary>
    public void ShowVideoInterstitialAd()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            // With no loaded interstitial, the fallback shows a skippable video with no result
            // callbacks.
            StartCoroutine(WaitVideoInterstitialAd());
        }
    }

    public void LoadInterstitialAd()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(interstitialID);
        // The interstitial is destroyed and cleared when closed, so LoadInterstitialAd must run
        // again before another one can be shown.
        interstitial.OnAdClosed += DestroyInterstitial;
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    System.Collections.IEnumerator WaitVideoInterstitialAd()
    {
        StatusManager.Instance.statusUI.HideStatus();
        yield return new WaitUntil(() => Advertisement.IsReady("skippableVideo"));
        if (Advertisement.IsReady("skippableVideo"))
        {
            ShowVideoAd();
        }
    }

    void DestroyInterstitial(object sender, EventArgs args)
    {
        interstitial.Destroy();
        interstitial = null;
    }

    /// <summary>
    /// Shows the network banner and the in-house banners, then fits the camera above them. Premium
    /// members see no banner.
    /// </summary>
    public void ShowBannerAd()
    {
        if (DataManager.activeUser.premiumMember || isShowingBanner)
        {
            return;
        }
        // The banner view is created and requested only on the first call and reused afterwards.
        if (_bannerView == null)
        {
            _bannerView = new BannerView(bannerID, AdSize.SmartBanner, AdPosition.Bottom);
            _bannerView.LoadAd(new AdRequest.Builder().Build());
        }
        _bannerView.Show();
        AdsBannerManager.Instance.ShowBanner();
        isShowingBanner = true;
        ResizeCameraForBanner(6.43f);
    }

    /// <summary>
    /// Hiding also stops the in-house rotation and resets the camera viewport according to
    /// GameManager.aspect.
    /// </summary>
    public void HideBannerAds()
    {
        if (isShowingBanner)
        {
            _bannerView.Hide();
            AdsBannerManager.Instance.HideBanner();
            isShowingBanner = false;
            if (GameManager.aspect == GameManager.CamAspectRatio.NotSupported)
            {
                float screenRatio = (float) Screen.width / Screen.height;
                float targetRatio = 9.0f / 16;
                // Ratio of the screen aspect to 9:16; below 1 the screen is taller than 9:16 and
                // gets bars top and bottom, otherwise bars left and right.
                float scaleheight = screenRatio / targetRatio;

                Camera _camera = Camera.main;
                if (scaleheight < 1)
                {
                    Rect rect = _camera.rect;
                    rect.width = 1f;
                    rect.height = scaleheight;
                    rect.x = 0;
                    // Centres vertically, e.g. a 1080x2400 screen gives scaleheight 0.8, height
                    // 0.8, y 0.1.
                    rect.y = (1f - scaleheight) / 2.0f;
                    _camera.rect = rect;
                }
                else
                {
                    float scalewidth = 1f / scaleheight;
                    Rect rect = _camera.rect;
                    rect.width = scalewidth;
                    rect.height = 1;
                    // Centres horizontally, e.g. 1200x1600 gives scaleheight 1.333, width 0.75, x
                    // 0.125.
                    rect.x = (1f - scalewidth) / 2.0f;
                    rect.y = 0;
                    _camera.rect = rect;
                }
            }
            else
            {
                // Any other aspect setting gets the full-screen viewport back.
                Camera _camera = Camera.main;
                Rect rect = _camera.rect;
                rect.width = 1f;
                rect.height = 1f;
                rect.x = 0;
                rect.y = 0;
                _camera.rect = rect;
            }
        }
    }

    void OnLevelWasLoaded(int level)
    {
        if (Instance != null && DataManager.activeUser != null && Instance == this && !DataManager.activeUser.premiumMember)
        {
            switch (level)
            {
                case 0:
                    break;
                case 1:
                    // Scene index 1 reapplies the banner viewport only after gameplay has been
                    // entered; the resize reads the banner view, so ShowBannerAd must have created
                    // it first.
                    if (GameManager.Instance.hasEnterGameplay == false)
                    {
                        return;
                    }

                    ResizeCameraForBanner(6.43f);
                    break;
            }
        }
    }

    private void ResizeCameraForBanner(float orthoSize)
    {
        Camera _camera = Camera.main;
        float screenRatio = (float) _camera.pixelWidth / _camera.pixelHeight;

        AdBannerHeight = Mathf.CeilToInt(_bannerView.GetHeightInPixels());
        AdBannerHeight = AdBannerHeight > 150 ? 150 : AdBannerHeight;
        Debug.Log("Size: " + AdBannerHeight);
        // The viewport height works out to (pixelHeight minus banner) over pixelHeight, e.g.
        // 1080x1920 with a 150-pixel banner gives 1770/1920 ≈ 0.922 and y ≈ 0.078, lifting the
        // picture above the banner strip at the bottom. The rect's width and x are left as they
        // were.
        float _pixelAspect = (float) _camera.pixelWidth / ((float) _camera.pixelHeight - AdBannerHeight);

        float viewportHeight = screenRatio / _pixelAspect;

        if (viewportHeight < 1)
        {
            Rect rect = _camera.rect;
            rect.height = viewportHeight;
            rect.y = (1) - viewportHeight;
            _camera.rect = rect;
        }
    }

    private IEnumerator WaitForTutorial()
    {
        // Shows the banner only once "Home Tutorial" appears in the active user's tutorial list.
        yield return new WaitUntil(() => DataManager.activeUser.TutorialList.Contains("Home Tutorial"));
        ShowBannerAd();
    }


    public void ShowRewardedAd(System.Action Finish, System.Action Skipped = null, System.Action Failed = null)
    {
        ShowAd("rewardedVideo", Finish, Skipped, Failed);
    }

    public void ShowVideoAd(System.Action Finish = null, System.Action Skipped = null, System.Action Failed = null)
    {
        ShowAd("skippableVideo", Finish, Skipped, Failed);
    }

    /// <summary>
    /// The result reaches the callbacks through HandleShowResult. Premium members get the
    /// Finished result without a video.
    /// </summary>
    void ShowAd(string placementId, System.Action Finish, System.Action Skipped, System.Action Failed)
    {
        // Wrapping each action means a null callback is simply skipped.
        FinishCallback = () => Finish?.Invoke();
        SkippedCallback = () => Skipped?.Invoke();
        FailedCallback = () => Failed?.Invoke();
        if (DataManager.activeUser.premiumMember)
        {
            HandleShowResult(ShowResult.Finished);
            return;
        }
        Advertisement.Show(placementId, new ShowOptions { resultCallback = HandleShowResult });
    }


    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                FinishCallback();
                break;
            case ShowResult.Skipped:
                SkippedCallback();
                break;
            case ShowResult.Failed:
                FailedCallback();
                break;
        }
    }

    void OnApplicationQuit()
    {
        if (_bannerView != null)
        {
            // Releases the native banner when the app quits.
            _bannerView.Destroy();
        }
    }
}
