using System;
using System.Linq;
using GameSparks.Api.Requests;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Persistent link to the game server: the signed-in state and its events, the cloud save, stage
/// scores, the reached level and the leaderboard. Nothing is sent while logged out.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    public static NetworkManager THIS = null;

    /// <summary>
    /// Raised after Facebook login and server sign-in both succeeded, and after logout.
    /// </summary>
    public static event Action OnLoginEvent;
    public static event Action OnLogoutEvent;

    /// <summary>
    /// The level sync goes through the same object.
    /// </summary>
    public static NetworkManager dataManager
    {
        get
        {
            return THIS;
        }
    }

    public bool IsLoggedIn { get; private set; }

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

    /// <summary>
    /// Called by FacebookManager once signed in or out; raises the matching event.
    /// </summary>
    public void SetLoggedIn(bool loggedIn)
    {
        IsLoggedIn = loggedIn;
        if (loggedIn)
        {
            OnLoginEvent?.Invoke();
        }
        else
        {
            OnLogoutEvent?.Invoke();
        }
    }

    /// <summary>
    /// Stores the profile JSON as the player's cloud save.
    /// </summary>
    public void SaveDataToDB(string json)
    {
        if (!IsLoggedIn)
        {
            return;
        }
        new LogEventRequest_SAVE_DATA().Set_UserJSON(json).Send(response => LogError("SAVE_DATA", response));
    }

    /// <summary>
    /// Sends a stage's score; the server keeps each stage's best for the leaderboard.
    /// </summary>
    public void SetPlayerScore(int stageId, int score)
    {
        if (!IsLoggedIn)
        {
            return;
        }
        new LogEventRequest_ScoreLevel().Set_Score(score).Set_Level(stageId.ToString()).Send(response => LogError("ScoreLevel", response));
    }

    public void SetPlayerLevel(int level)
    {
        if (!IsLoggedIn)
        {
            return;
        }
        new LogEventRequest_SetReachedLevel().Set_Level(level).Send(response => LogError("SetReachedLevel", response));
    }

    /// <summary>
    /// Asks the leaderboard and writes one line per entry, e.g. "1. Name 1234", into the active
    /// "Leaderboard Text".
    /// </summary>
    public void ShowLeaderBoard()
    {
        new LeaderboardDataRequest().Send(response =>
        {
            if (LogError("Leaderboard", response))
            {
                return;
            }
            GameObject board = GameObject.Find("Leaderboard Text");
            if (board == null)
            {
                return;
            }
            board.GetComponent<Text>().text = string.Join("\n", response.Data.Select(x => x.Rank + ". " + x.UserName + " " + x.Score));
        });
    }

    static bool LogError(string request, GameSparks.Core.GSTypedResponse response)
    {
        if (response.HasErrors)
        {
            Debug.Log(request + " failed: " + response.Errors.JSON);
        }
        return response.HasErrors;
    }
}
