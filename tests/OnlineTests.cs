/*
 * Checks the online layer through Host: Facebook sign-in, the GameSparks requests for scores,
 * reached level, game version and the cloud save, the share link and the RTData vector helpers.
 * Answer sends a request through its Send method, keeps the response its callback receives and
 * steps one frame, so each server query reads as a plain call. WinRound plays stage 1 to its
 * evaluation, so the facts can check what a real win sends, logged in or out. Each fact ends by
 * requiring an empty Host.Errors.
 */
using System;
using System.Linq;
using Facebook.Unity.Example;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 7: Facebook sign-in, the GameSparks cloud save, scores and leaderboard, share.</summary>
public class OnlineTests
{
    static GameObject Find(string name) => Host.FindActive(name);

    static string Text(string name) => Find(name)?.GetComponent<Text>().text;

    static void Click(string name, float wait = 0.1f)
    {
        Assert.True(Host.Click(name), name);
        Host.Wait(wait);
    }

    /// <summary>Sends a request as the game does and returns the server's answer (next frame).</summary>
    static T Answer<T>(Action<Action<T>> send)
    {
        // Stays default if the callback has not run within the one step, so callers then get null.
        T answer = default;
        send(r => answer = r);
        Host.Step();
        return answer;
    }

    /// <summary>
    /// Formats each entry as "rank. name score", joined by " | "; a single entry reads like "1.
    /// Local Player 40".
    /// </summary>
    static string Board() => string.Join(" | ", Answer<LeaderboardDataResponse>(new LeaderboardDataRequest().Send).Data.Select(e => e.Rank + ". " + e.UserName + " " + e.Score));

    /// <summary>
    /// Reads Level from the reachedLevel data, or null when the response carries no script data.
    /// </summary>
    static long? ReachedLevel() => Answer<LogEventResponse>(new LogEventRequest_GetReachedLevel().Send).ScriptData?.GetGSData("reachedLevel").GetLong("Level");

    /// <summary>
    /// The stored UserJSON, or null when no script data comes back, as before anything was saved.
    /// </summary>
    static string SavedJson() => Answer<LogEventResponse>(new LogEventRequest_LOAD_DATA().Send).ScriptData?.GetGSData("userData").GetString("UserJSON");

    /// <summary>From Home, plays stage 1 (goal lowered to 100) to its evaluation, serving one customer.</summary>
    static int WinRound()
    {
        // With the goal at 100, one served customer clears stage 1; up to 2400 frames are stepped
        // until the state is END, then a second lets the evaluation text appear.
        Scenes.Stages[0].goalScore = 100;
        Play.EnterStage(0);
        Assert.True(Play.ServeCurrent());
        for (int i = 0; i < 2400 && GameController.Instance.gameplayState != GameController.GameplayState.END; i++) Host.Step();
        Host.Wait(1f);
        Assert.Equal("Level Cleared", Text("Evaluation Text"));
        return GameController.Instance.score;
    }

    [Fact]
    public void LoginSignsInToFacebookAndTheServerAndLogoutUndoesItSwappingTheButtonsBothWays()
    {
        Game.StartOnHome();
        Click("Login Button");
        // Login sets both flags, the leaderboard answers without errors, the buttons swap and the
        // photo sprite is null.
        Assert.True(NetworkManager.THIS.IsLoggedIn && Facebook.Unity.FB.IsLoggedIn);
        Assert.False(Answer<LeaderboardDataResponse>(new LeaderboardDataRequest().Send).HasErrors);
        Assert.Equal((false, true, null), (Find("Login Button") != null, Find("Logout Button") != null, Find("Player Photo").GetComponent<SpriteRenderer>().sprite));

        Click("Logout Button");
        // After logout, leaderboard requests return errors, the buttons swap back and the default
        // profile sprite returns.
        Assert.False(NetworkManager.THIS.IsLoggedIn || Facebook.Unity.FB.IsLoggedIn);
        Assert.True(Answer<LeaderboardDataResponse>(new LeaderboardDataRequest().Send).HasErrors);
        Assert.Equal((true, false), (Find("Login Button") != null, Find("Logout Button") != null));
        Assert.Equal("Profile - Default", Find("Player Photo").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LoginShowsUpdateAvailableOnlyWhenTheServersGameVersionDiffers()
    {
        Game.StartOnHome();
        Click("Login Button");
        Assert.Null(Find("Modal Panel"));
        // Setting the server version to 2.4 makes the next login prompt "Update Available"; with
        // 2.3 no modal opens.
        foreach (var (version, prompt) in new[] { ("2.4", "Update Available"), ("2.3", null) })
        {
            Answer<LogEventResponse>(new LogEventRequest_SET_GAMEVER().Set_GameVer(version).Send);
            Click("Logout Button");
            Click("Login Button");
            Assert.Equal(prompt, Text("Modal Title"));
            // The prompt is dismissed on Button 1 so the next round starts without a modal.
            if (prompt != null) Click("Button 1", 1f);
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LoginFromHomeSendsTheReachedLevelEveryPlayedStagesBestAndTheDirtyStagesOnce()
    {
        Game.StartOnHome(user =>
        {
            // Stage id 0 has a best of 700 and stage id 2's data is dirty with 300; login sends
            // reached level 3, the board shows 1000 = 700 + 300, and the dirty flag is cleared.
            user.latestUnlockStageID = 3;
            user.stageList.Add(new StageModel { stageID = 0, highScore = 700, starAmount = 3 });
            Scenes.Stages[2].highScore = 300;
            Scenes.Stages[2].dirty = true;
        });
        Click("Login Button");
        Assert.Equal(3, ReachedLevel());
        Assert.Equal("1. Local Player 1000", Board());
        Assert.False(Scenes.Stages[2].dirty);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AWinWhileLoggedOutIsSentByTheEvaluationsLoginAndItsLeaderboardShowsHalfASecondLater()
    {
        Game.StartOnHome();
        int score = WinRound();
        // 0.4 seconds after the evaluation's login the leaderboard text is still empty; 0.2
        // seconds later it shows the win's score, and reached level 1 was sent.
        Click("Evaluation Login Button", 0.4f);
        Assert.True(NetworkManager.THIS.IsLoggedIn);
        Assert.Null(Find("Login Panel"));
        Assert.Equal("", Text("Leaderboard Text"));
        Host.Wait(0.2f);
        Assert.Equal("1. Local Player " + score, Text("Leaderboard Text"));
        Assert.Equal(1, ReachedLevel());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AWonRoundLoggedInSendsItsScoreTheReachedLevelAndTheSavedProfile()
    {
        Game.StartOnHome();
        Click("Login Button");
        int score = WinRound();
        // Logged in, the win posts its score and reached level 1, and saves a profile with
        // latestUnlockStageID 1.
        Assert.Equal("1. Local Player " + score, Board());
        Assert.Equal(1, ReachedLevel());
        Assert.Contains("\"latestUnlockStageID\":1", SavedJson());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EveryRequestClassStoresWhatTheServerGivesBackAndNothingIsSavedLoggedOut()
    {
        Game.StartOnHome();
        // Pausing before login saves nothing; pausing after login saves the profile, now with
        // money 321.
        Host.Pause(true);
        Click("Login Button");
        Assert.Null(SavedJson());
        DataManager.activeUser.money = 321;
        Host.Pause(true);
        Assert.Contains("\"money\":321", SavedJson());

        Answer<LogEventResponse>(new LogEventRequest_SetReachedLevel().Set_Level(7).Send);
        // Scores 40 then 30 for level "4": the board keeps 40, so a lower score does not replace a
        // higher one.
        Answer<LogEventResponse>(new LogEventRequest_ScoreLevel().Set_Score(40).Set_Level("4").Send);
        Answer<LogEventResponse>(new LogEventRequest_ScoreLevel().Set_Score(30).Set_Level("4").Send);
        Assert.Equal((7L, "1. Local Player 40"), (ReachedLevel(), Board()));
        // Requests with instance id "c" read and write the same stored values as the plain ones:
        // level 7, versions 3.0 and 3.1, and the user JSON.
        Assert.Equal(7, Answer<LogChallengeEventResponse>(new LogChallengeEventRequest_GetReachedLevel().SetChallengeInstanceId("c").Send).ScriptData.GetGSData("reachedLevel").GetLong("Level"));
        Answer<LogChallengeEventResponse>(new LogChallengeEventRequest_SET_GAMEVER().SetChallengeInstanceId("c").Set_GameVer("3.0").Send);
        Assert.Equal("3.0", Answer<LogEventResponse>(new LogEventRequest_GET_GAMEVER().Send).ScriptData.GetGSData("gameVersion").GetString("GameVer"));
        Answer<LogEventResponse>(new LogEventRequest_SAVE_DATA().Set_UserJSON("{}").Send);
        Answer<LogChallengeEventResponse>(new LogChallengeEventRequest_SAVE_DATA().SetChallengeInstanceId("c").Set_UserJSON("{\"a\":1}").Send);
        Assert.Equal("{\"a\":1}", Answer<LogChallengeEventResponse>(new LogChallengeEventRequest_LOAD_DATA().SetChallengeInstanceId("c").Send).ScriptData.GetGSData("userData").GetString("UserJSON"));
        Answer<LogEventResponse>(new LogEventRequest_SET_GAMEVER().Set_GameVer("3.1").Send);
        Assert.Equal("3.1", Answer<LogChallengeEventResponse>(new LogChallengeEventRequest_GET_GAMEVER().SetChallengeInstanceId("c").Send).ScriptData.GetGSData("gameVersion").GetString("GameVer"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheHomeLeaderboardShowsAWinMadeLoggedOutAfterItsOwnLoginAndTheEntriesWhenOpenedLoggedIn()
    {
        Game.StartOnHome();
        int score = WinRound();
        // After a logged-out win, Home and the leaderboard's own login show that score; a higher
        // score sent directly then shows on reopening with no new login, while the login panel is
        // present.
        Click("Home Button", 2f);
        Click("Leaderboard Button");
        Click("Leaderboard Login Button", 1f);
        Assert.True(NetworkManager.THIS.IsLoggedIn);
        Assert.Equal("1. Local Player " + score, Text("Leaderboard Text"));
        Click("Close Leaderboard Button");
        Answer<LogEventResponse>(new LogEventRequest_ScoreLevel().Set_Score(score + 1).Set_Level("0").Send);
        Click("Leaderboard Button");
        Assert.NotNull(Find("Login Panel"));
        Assert.Equal("1. Local Player " + (score + 1), Text("Leaderboard Text"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThePauseMenusShareSharesTheGamesLink()
    {
        Game.StartOnHome();
        Play.EnterStage(0);
        Click("Pause Button", 1f);
        // Share from the pause menu passes the game's link to FB.SharedLink.
        Click("Pause Share Button", 0.2f);
        Assert.Equal("https://studio.example/game", Facebook.Unity.FB.SharedLink);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GameSparksAddsItsPlatformAndShowsThePreviewLabelOnlyInAPreviewBuild()
    {
        Game.Start(Game.NewSave());
        // The GameSparks object carries DefaultPlatform, and the preview label is drawn only once
        // PreviewBuild is set, within two frames.
        Assert.NotNull(Find("GameSparks").GetComponent<GameSparks.Platforms.DefaultPlatform>());
        Assert.DoesNotContain("GameSparks Preview mode", Host.GuiLabels);
        GameSparks.Unity.GameSparksSettings.PreviewBuild = true;
        Host.Wait(2 * Host.FrameTime);
        Assert.Contains("GameSparks Preview mode", Host.GuiLabels);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RTDataVectorsRoundTripAndAMissingOrShorterVectorReadsAsNull()
    {
        // Vectors at keys 1 to 3 read back as written; reading a key as a longer vector, or a key
        // never set, gives null.
        var data = new RTData().SetVector2(1, new Vector2(1, 2)).SetVector3(2, new Vector3(1, 2, 3)).SetVector4(3, new Vector4(1, 2, 3, 4));
        Assert.Equal(new Vector2(1, 2), data.GetVector2(1));
        Assert.Equal(new Vector3(1, 2, 3), data.GetVector3(2));
        Assert.Equal(new Vector4(1, 2, 3, 4), data.GetVector4(3));
        Assert.Equal((Vector3?)null, data.GetVector3(1));
        Assert.Equal((Vector4?)null, data.GetVector4(2));
        Assert.Equal((Vector2?)null, data.GetVector2(4));
    }

    [Fact]
    public void TheFacebookExampleMenusReachTheStandInAndReportItsAnswersPayAnswersUnpaid()
    {
        // After Host.Reset and FB.Init, the Facebook example menus draw their buttons within two
        // frames; each is clicked and one frame stepped.
        Host.Reset(Game.NewSave());
        Facebook.Unity.FB.Init();
        var menus = new GameObject("Menus");
        var (token, events, links, pay) = (menus.AddComponent<AccessTokenMenu>(), menus.AddComponent<AppEvents>(), menus.AddComponent<AppLinks>(), menus.AddComponent<Pay>());
        Host.Wait(2 * Host.FrameTime);
        foreach (var label in new[] { "Refresh Access Token", "Log FB App Event", "Get App Link", "Fetch Deferred App Link", "Call Pay" })
        {
            Assert.Contains(label, Host.GuiLabels);
            Host.ClickGui(label);
            Host.Step();
        }
        // Without a login the token refresh fails, the app link comes back with an empty url, and
        // the pay call reports cancelled; five log lines remain, the second naming the app's
        // analytics page with FB.AppId.
        Assert.StartsWith("Error - No access token", token.Status);
        Assert.Equal("Logged FB.AppEvent", events.Status);
        Assert.Equal(("Success", "{\"url\":\"\"}"), (links.Status, links.LastResponse));
        Assert.StartsWith("Error - Payment not completed", pay.Status);
        Assert.Contains("\"cancelled\":true", pay.LastResponse);
        Assert.Equal(5, LogView.Lines.Count);
        Assert.Contains("facebook.com/analytics/" + Facebook.Unity.FB.AppId, LogView.Lines[1]);
        Assert.Empty(Host.Errors);
    }
}
