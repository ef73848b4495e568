// Stand-in for the game's GameSparks server (not its code; the server can't be had): it signs a
// player in by the Facebook stand-in's access token and keeps, per player, what the events SAVE_DATA,
// SetReachedLevel and ScoreLevel store, and the game version that SET_GAMEVER or the keeper
// (SetGameVersion) stores, in memory; LOAD_DATA, GetReachedLevel, GET_GAMEVER and the leaderboard
// give it back. Asking for something never stored answers with an error.
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;

namespace GameSparks.Core
{
    public static class Server
    {
        sealed class Player
        {
            public string name, userJson;
            public long? reachedLevel;
            public readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        }

        /// <summary>The attributes each event key needs.</summary>
        static readonly Dictionary<string, string[]> events = new Dictionary<string, string[]>
        {
            ["SAVE_DATA"] = new[] { "UserJSON" },
            ["LOAD_DATA"] = new string[0],
            ["SetReachedLevel"] = new[] { "Level" },
            ["GetReachedLevel"] = new string[0],
            ["ScoreLevel"] = new[] { "Score", "Level" },
            ["SET_GAMEVER"] = new[] { "GameVer" },
            ["GET_GAMEVER"] = new string[0],
        };

        /// <summary>
        /// Players live only in this static dictionary, so saves, levels and best scores are lost
        /// when the process ends or Reset runs, unlike the hosted GameSparks service, which kept
        /// player data between sessions.
        /// </summary>
        static readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        static string gameVersion;
        static string session;

        internal static void Reset()
        {
            players.Clear();
            gameVersion = null;
            session = null;
        }

        /// <summary>What the server's keeper does: stores the game version that GET_GAMEVER gives back.</summary>
        public static void SetGameVersion(string version) => gameVersion = version;

        internal static GSObject Answer(string requestType, GSData request)
        {
            var answer = new GSObject();
            if (requestType == "FacebookConnectRequest")
            {
                var account = FB.Account(request.GetString("accessToken"));
                if (account == null) return Error(answer, "accessToken", "NOTAUTHORIZED");
                // The stub holds one session for the whole process, so signing in a second account
                // replaces the first and every later request acts for it; the hosted service kept
                // a separate session for each connected client.
                session = account.Value.id;
                if (!players.ContainsKey(session)) players[session] = new Player();
                players[session].name = account.Value.name;
                return answer;
            }
            if (session == null) return Error(answer, "authentication", "NOTAUTHORIZED");
            switch (requestType)
            {
                case "EndSessionRequest":
                    session = null;
                    return answer;
                case "LeaderboardDataRequest":
                    answer.Set("data", Leaderboard());
                    return answer;
                case "LogEventRequest":
                case "LogChallengeEventRequest":
                    return Event(players[session], request, answer);
            }
            return Error(answer, "@class", "UNKNOWN");
        }

        static GSObject Event(Player player, GSData request, GSObject answer)
        {
            string key = request.GetString("eventKey");
            if (key == null || !events.TryGetValue(key, out var attributes)) return Error(answer, "eventKey", "UNKNOWN");
            foreach (string name in attributes)
                if (!request.Has(name)) return Error(answer, name, "REQUIRED");
            var script = new GSData();
            switch (key)
            {
                case "SAVE_DATA":
                    player.userJson = request.GetString("UserJSON");
                    break;
                case "LOAD_DATA":
                    if (player.userJson == null) return Error(answer, "UserJSON", "NOT_SAVED");
                    script.Set("userData", new GSData().Set("UserJSON", player.userJson));
                    break;
                case "SetReachedLevel":
                    player.reachedLevel = request.GetLong("Level");
                    break;
                case "GetReachedLevel":
                    if (player.reachedLevel == null) return Error(answer, "Level", "NOT_SAVED");
                    script.Set("reachedLevel", new GSData().Set("Level", player.reachedLevel.Value));
                    break;
                case "ScoreLevel":
                    string level = request.GetString("Level");
                    long score = request.GetLong("Score") ?? 0;
                    if (!player.bestScores.TryGetValue(level, out long best) || score > best) player.bestScores[level] = score;
                    break;
                case "SET_GAMEVER":
                    gameVersion = request.GetString("GameVer");
                    break;
                case "GET_GAMEVER":
                    if (gameVersion == null) return Error(answer, "GameVer", "NOT_SAVED");
                    script.Set("gameVersion", new GSData().Set("GameVer", gameVersion));
                    break;
            }
            answer.Set("scriptData", script);
            return answer;
        }

        /// <summary>One entry per player who scored: the sum of the player's best score of each level, best first.</summary>
        static List<GSData> Leaderboard() =>
            players.Where(p => p.Value.bestScores.Count > 0)
                .Select(p => (p.Value.name, score: p.Value.bestScores.Values.Sum()))
                .OrderByDescending(e => e.score).ThenBy(e => e.name)
                .Select((e, i) => new GSData().Set("rank", (long)(i + 1)).Set("userName", e.name).Set("score", e.score))
                .ToList();

        static GSObject Error(GSObject answer, string name, string code)
        {
            answer.Set("error", new GSData().Set(name, code));
            return answer;
        }
    }
}
