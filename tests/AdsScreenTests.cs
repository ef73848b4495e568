/*
 * Plays the game through the host's simulated frames, clicks, waits and input. It checks the
 * banner and its viewport gap, rewarded and interstitial ads, premium members, and in-house
 * banners and their links. It also checks screen-shape fitting, the connection indicator, a
 * multi-graphic button tint, the VR cursor and a two-key dictionary. Each test starts its own game
 * and ends by asserting that the host logged no errors.
 */
using System;
using System.Linq;
using Assets.Scripts;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>Issue 8: ads, when they come, in-house banners, screen fitting, connection indicator, helpers.</summary>
public class AdsScreenTests
{

    /// <summary>
    /// Floats match within 0.002 either way, which is enough for ratios such as 150/1920.
    /// </summary>
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.002f, expected + 0.002f);

    /// <summary>
    /// Checks the main camera's normalised viewport; (0, 150/1920, 1, 1770/1920) starts the view
    /// above the 150-pixel banner and covers the remaining 1770 of 1920 pixels.
    /// </summary>
    static void Viewport(float x, float y, float w, float h)
    {
        var r = Camera.main.rect;
        Near(x, r.x); Near(y, r.y); Near(w, r.width); Near(h, r.height);
    }

    static bool Shown(string name) => Host.FindActive(name) != null;

    /// <summary>From gameplay: pause, quit, confirm; runs until Home is up.</summary>
    static void QuitToHome()
    {
        Host.Click("Pause Button");
        Host.Wait(1f);
        Host.Click("Quit Button");
        Host.Step();
        Host.Click("Button 1");
        Host.Wait(1f);
    }

    [Fact]
    public void BannerShowsOnHomeHidesInGameplayAndTheRewardedAdPaysWhenFinished()
    {
        Game.StartOnHome();
        Assert.Equal(150, AdsManager.Instance.AdBannerHeight);
        Assert.True(Shown("Banner - Cooking Game"));
        Viewport(0, 150f / 1920, 1, 1770f / 1920);

        var user = DataManager.activeUser;
        Host.Click("Daily Bonus Button");
        Host.Wait(1f);
        // Skipped and failed videos pay nothing, so premium money stays at 3; the third click pays
        // one, and all three clicks are recorded as rewardedVideo shows.
        Advertisement.NextResult = ShowResult.Skipped;
        Host.Click("Bonus 1");
        Assert.Equal(3, user.premiumMoney);
        Advertisement.NextResult = ShowResult.Failed;
        Host.Click("Bonus 1");
        Assert.Equal(3, user.premiumMoney);
        Host.Click("Bonus 1");
        Assert.Equal(4, user.premiumMoney);
        Assert.Equal(new[] { "rewardedVideo", "rewardedVideo", "rewardedVideo" }, Advertisement.Shown);

        Host.Click("Close Daily Bonus Button");
        Host.Click("Button 1");
        Host.Wait(1f);
        Play.EnterStage(0);
        // In gameplay the banner is gone and the view fills the screen again.
        Assert.False(Shown("Banner - Cooking Game"));
        Viewport(0, 0, 1, 1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SeventhRoundShowsTheInterstitialAndTenthTheOfferBackOnHome()
    {
        // Counts start at 5 and 8, and each round entered adds one to both. At 6 and 9 quitting
        // brings no interstitial; at 7 and 10 quitting shows one and resets both to 0.
        Game.StartOnHome(u => { u.PlayCountForAds = 5; u.PlayCountForOffer = 8; });
        var user = DataManager.activeUser;
        int interstitials = InterstitialAd.ShownCount;
        Play.EnterStage(0);
        QuitToHome();
        Assert.Equal((6, 9), (user.PlayCountForAds, user.PlayCountForOffer));
        Assert.Equal(interstitials, InterstitialAd.ShownCount);
        Viewport(0, 150f / 1920, 1, 1770f / 1920);

        Play.EnterStage(0);
        Assert.Equal((7, 10), (user.PlayCountForAds, user.PlayCountForOffer));
        QuitToHome();
        Assert.Equal(interstitials + 1, InterstitialAd.ShownCount);
        Assert.Equal((0, 0), (user.PlayCountForAds, user.PlayCountForOffer));
        Assert.False(Shown("Premium Offer"));
        // The offer waits: it is absent at once and present 2.5 seconds later.
        Host.Wait(2.5f);
        Assert.True(Shown("Premium Offer"));
        Assert.Empty(Advertisement.Shown);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PremiumMembersSeeNoAdsAndTheirRoundsDoNotCount()
    {
        Game.StartOnHome(u => u.premiumMember = true);
        var user = DataManager.activeUser;
        Assert.False(Shown("Banner - Cooking Game"));
        Viewport(0, 0, 1, 1);
        Play.EnterStage(0);
        QuitToHome();
        Assert.Equal((0, 0), (user.PlayCountForAds, user.PlayCountForOffer));
        Viewport(0, 0, 1, 1);

        var daily = Host.FindActive("Daily Bonus Button");
        Assert.Equal("Button - Daily Bonus", daily.GetComponent<Image>().sprite.name);
        Host.Click("Daily Bonus Button");
        Host.Wait(1f);
        // The bonus pays at once with no video, taking premium money from 3 to 4.
        Host.Click("Bonus 1");
        Assert.Equal(4, user.premiumMoney);
        Assert.Empty(Advertisement.Shown);
        // Once SpriteReplacement is cleared, enabling a premium member's daily button must switch
        // it off again.
        daily.GetComponent<AdsButton>().SpriteReplacement = null;
        daily.SetActive(false);
        daily.SetActive(true);
        Assert.False(daily.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BannersRotateInRealTimeScaledToTheBannerAndLinksOpenTheAppWhenInstalled()
    {
        Game.Start(Game.NewSave(), seen: Game.Seen);
        AdsBannerManager.Instance.RefreshInterval = 2f;
        Host.Click("Play Button");
        Host.Wait(0.2f);
        Near(1.5f, AdsBannerManager.Instance.GetComponent<CanvasScaler>().scaleFactor);
        // Before the apps are installed, the banner and Facebook button open web pages. Once the
        // host lists the apps as installed, the same clicks open app links, and all six links are
        // checked in order.
        Host.Click("Banner - Cooking Game");
        Host.Click("Facebook Page Button");
        Host.InstalledPackages.AddRange(new[] { "com.example.cooking", "com.facebook.katana", "com.twitter.android" });
        Host.Click("Banner - Cooking Game");
        Host.Click("Facebook Page Button");
        Host.Click("Instagram Button");
        Host.Click("Twitter Button");
        Assert.Equal(new[] { "https://play.example/store/apps/details?id=com.example.cooking", "https://www.facebook.com/pg/ExampleStudio/",
            "market://details?id=com.example.cooking", "fb://page/000000000000000", "https://www.instagram.com/ExampleStudio",
            "twitter://user?screen_name=ExampleStudio" }, Host.OpenedUrls);

        // At time scale 0 the banners still alternate every 2 seconds, so rotation runs on real
        // time.
        Time.timeScale = 0;
        foreach (var (cooking, puzzle) in new[] { (false, true), (true, false), (false, true) })
        {
            Host.Wait(2f);
            Assert.Equal((cooking, puzzle), (Shown("Banner - Cooking Game"), Shown("Banner - Puzzle Game")));
        }
        // Escape, handled within one frame, hides both banners and restores the full view.
        Host.Key(KeyCode.Escape);
        Host.Step();
        Assert.False(Shown("Banner - Cooking Game") || Shown("Banner - Puzzle Game"));
        Viewport(0, 0, 1, 1);
        Time.timeScale = 1;
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ScreenShapePicksTheAspectAndBundleAndTheViewportFitsUnsupportedScreens()
    {
        // 1080×1920 is 16:9, 1200×1920 is 16:10, 1280×1920 is 3:2, and 1200×1600 is not supported.
        foreach (var (w, h, aspect) in new[] { (1080, 1920, GameManager.CamAspectRatio.Aspect16by9), (1200, 1920, GameManager.CamAspectRatio.Aspect16by10),
            (1280, 1920, GameManager.CamAspectRatio.Aspect3by2), (1200, 1600, GameManager.CamAspectRatio.NotSupported) })
        {
            Game.Start(Game.NewSave(), w, h);
            Assert.Equal(aspect, GameManager.aspect);
        }
        // The 1200×1600 screen is pillarboxed: 0.75 × 1200 = 900 pixels wide, centred, giving a
        // 900×1600 view of 9:16 shape.
        Viewport(0.125f, 0, 0.75f, 1);

        Game.Start(Game.NewSave(), 1080, 2400, seen: Game.Seen);
        // A 1080×2400 screen is letterboxed: 0.8 × 2400 = 1920 pixels tall, with 240 pixels above
        // and below.
        Viewport(0, 0.1f, 1, 0.8f);
        var scaler = UnityEngine.Object.FindObjectOfType<CameraCanvasScaler>();
        scaler.referenceResolution = new Vector2(1080, 1080);
        scaler.matchWidthOrHeight = 0.5f;
        // The factors fit the 1080×1920 view, not the 2400-pixel screen: the width ratio is 1 and
        // the height ratio is 1920/1080 = 16/9. Expand takes the smaller, Shrink the larger, and
        // matching at 0.5 in log space gives √(16/9) = 4/3.
        foreach (var (mode, factor) in new[] { (CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 4f / 3), (CanvasScaler.ScreenMatchMode.Expand, 1f), (CanvasScaler.ScreenMatchMode.Shrink, 16f / 9) })
        {
            scaler.screenMatchMode = mode;
            // One frame lets Update recompute the factor after the mode changes.
            Host.Step();
            Near(factor, scaler.GetComponent<Canvas>().scaleFactor);
        }
        var recorder = UnityEngine.Object.FindObjectOfType<AspectRatioSetter>();
        var data = recorder.aspectRatioData;
        var player = recorder.items[0];
        // The recorder keeps parallel arrays with one entry per item: instance id, x, y, and
        // sprite width and height, here 1.
        Assert.Equal(new[] { player.GetInstanceID() }, data.gameObjectIDs);
        Assert.Equal(new[] { player.transform.position.x, player.transform.position.y, 1, 1 }, data.xPos.Concat(data.yPos).Concat(data.spriteWidth).Concat(data.spriteHeight));

        Host.Click("Play Button");
        Host.Wait(1f);
        Play.EnterStage(0);
        Viewport(0, 0.1f, 1, 0.8f);
        Assert.Equal(1f, UnityEngine.Object.FindObjectsOfType<Transform>().Single(t => t.name.StartsWith("Gameplay Area")).localScale.x);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ConnectionIndicatorSlidesInWhenStillOfflineAndOnEveryChange()
    {
        Game.Start(Game.NewSave(), seen: Game.Seen);
        var indicator = Host.FindActive("Connection Indicator").transform;
        var offline = Host.FindActive("Offline Image").GetComponent<Image>();
        // While still offline, the indicator stays hidden after 9 seconds, has slid in by 10.5,
        // and is back 4 seconds later.
        Host.Wait(9f);
        Near(-1030.536f, indicator.localPosition.y);
        Host.Wait(1.5f);
        Near(-829.5355f, indicator.localPosition.y);
        Host.Wait(4f);
        Near(-1030.536f, indicator.localPosition.y);
        // Going online hides the offline image within a second and puts the indicator at -700.5
        // rather than the offline -829.5; going offline again shows the image after one frame.
        InternetConnection.SetAvailable(true);
        Host.Wait(1f);
        Assert.False(offline.enabled);
        Near(-700.5355f, indicator.localPosition.y);
        Host.Wait(4f);
        Near(-1030.536f, indicator.localPosition.y);
        InternetConnection.SetAvailable(false);
        Host.Step();
        Assert.True(offline.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OfferButtonTintsEveryGraphicUnderItOnlyByColorTint()
    {
        Game.StartOnHome();
        var button = Host.FindActive("Offer Button").GetComponent<MultiImageButton>();
        var graphics = new[] { button.GetComponent<Image>(), Host.FindActive("Offer Badge").GetComponent<Image>() };
        // The button's own image and the badge under it both take the state colour: disabled, then
        // normal, then selected after a click.
        button.interactable = false;
        Assert.All(graphics, g => Assert.Equal(button.colors.disabledColor, g.canvasRenderer.GetColor()));
        button.interactable = true;
        Assert.All(graphics, g => Assert.Equal(button.colors.normalColor, g.canvasRenderer.GetColor()));
        Host.Click("Offer Button");
        Assert.All(graphics, g => Assert.Equal(button.colors.selectedColor, g.canvasRenderer.GetColor()));
        Host.Wait(0.5f);
        Assert.True(Shown("Premium Offer"));
        // Selectable itself does nothing for SpriteSwap, so this exception must come from
        // MultiImageButton's own transition when interactable changes.
        button.transition = Selectable.Transition.SpriteSwap;
        Assert.Throws<NotSupportedException>(() => button.interactable = false);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void VRCursorFollowsTheMouseAndSubmitsTheObjectItTouches()
    {
        Host.Reset(Game.NewSave());
        VRCursor cursor = null;
        Button target = null;
        Host.AddScene("VR", () =>
        {
            cursor = new GameObject("Cursor").AddComponent<VRCursor>();
            // The cursor's trigger box lets Physics.CheckTriggers report its overlap with the
            // target's box.
            cursor.xSens = cursor.ySens = 0.01f;
            cursor.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            target = new GameObject("Target").AddComponent<Button>();
            target.transform.position = new Vector3(5, 4, 0);
            target.gameObject.AddComponent<BoxCollider>();
        });
        Host.Start();
        int clicks = 0;
        target.onClick.AddListener(() => clicks++);
        Host.Mouse(new Vector3(100, 200, 0));
        Host.Step();
        Assert.Equal(new Vector3(1, 1, 0), cursor.transform.position);
        Assert.Equal(cursor.transform.position, VRInputModule.cursorPosition);
        // Pressing at 500,500 touches the target and submits one click; pressing back at 100,200
        // adds none, so the count stays 1.
        foreach (var (x, y, expected) in new[] { (500, 500, 1), (100, 200, 1) })
        {
            Host.Mouse(new Vector3(x, y, 0));
            Host.Step();
            Host.Mouse(new Vector3(x, y, 0), press: true);
            Host.Step();
            Assert.Equal(expected, clicks);
        }
        Assert.Null(VRInputModule.targetObject);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MultiKeyDictionaryAddsAnInnerMapOnReadAndChecksBothKeys()
    {
        // ContainsKey creates nothing, so the map stays empty; indexing by the first key alone
        // adds an inner map, which is why the map then holds a single entry.
        var map = new MultiKeyDictionary<string, int, string>();
        Assert.False(map.ContainsKey("a", 1));
        Assert.Empty(map);
        map["a"][1] = "x";
        Assert.True(map.ContainsKey("a", 1));
        Assert.False(map.ContainsKey("a", 2));
        Assert.Equal("x", map["a"][1]);
        Assert.Single(map);
    }
}
