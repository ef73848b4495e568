// Stand-in for the GameSparks SDK (not its code): the requests and responses the game sends besides
// its own event requests (src/GameSparks/Api/Requests): any event by key, sign-in by a Facebook
// access token, leaving the session and the leaderboard.
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest() : base("LogEventRequest") { }

        protected override GSTypedResponse BuildResponse(GSObject response) => new LogEventResponse(response);

        public LogEventRequest SetEventKey(string eventKey)
        {
            request.AddString("eventKey", eventKey);
            return this;
        }
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        public FacebookConnectRequest() : base("FacebookConnectRequest") { }

        protected override GSTypedResponse BuildResponse(GSObject response) => new AuthenticationResponse(response);

        public FacebookConnectRequest SetAccessToken(string accessToken)
        {
            request.AddString("accessToken", accessToken);
            return this;
        }
    }

    public class EndSessionRequest : GSTypedRequest<EndSessionRequest, EndSessionResponse>
    {
        public EndSessionRequest() : base("EndSessionRequest") { }

        protected override GSTypedResponse BuildResponse(GSObject response) => new EndSessionResponse(response);
    }

    /// <summary>
    /// The SDK's leaderboard request has setters such as the leaderboard short code and the entry
    /// count; this one sets no fields of its own.
    /// </summary>
    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        public LeaderboardDataRequest() : base("LeaderboardDataRequest") { }

        protected override GSTypedResponse BuildResponse(GSObject response) => new LeaderboardDataResponse(response);
    }
}

namespace GameSparks.Api.Responses
{
    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data) : base(data) { }
    }

    public class LogChallengeEventResponse : GSTypedResponse
    {
        public LogChallengeEventResponse(GSData data) : base(data) { }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData data) : base(data) { }
    }

    public class EndSessionResponse : GSTypedResponse
    {
        public EndSessionResponse(GSData data) : base(data) { }
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        public LeaderboardDataResponse(GSData data) : base(data) { }

        /// <summary>The entries, best first.</summary>
        public IEnumerable<LeaderboardData> Data =>
            (response.GetGSDataList("data") ?? new List<GSData>()).Select(d => new LeaderboardData(d));
    }

    public class LeaderboardData
    {
        readonly GSData data;

        public LeaderboardData(GSData data) { this.data = data; }

        public long? Rank => data.GetLong("rank");

        public string UserName => data.GetString("userName");

        public long? Score => data.GetLong("score");
    }
}
