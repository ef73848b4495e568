//-----------------------------------------------------------------
// GetReached Level
//-----------------------------------------------------------------

namespace GameSparks.Api.Requests{
	using GameSparks.Core;
	using GameSparks.Api.Responses;

	/// <summary>
	/// Builds a LogEventRequest keyed GetReachedLevel that carries no level argument, unlike the
	/// SetReachedLevel request.
	/// </summary>
	public class LogEventRequest_GetReachedLevel : GSTypedRequest<LogEventRequest_GetReachedLevel, LogEventResponse>
	{
		public LogEventRequest_GetReachedLevel() : base("LogEventRequest"){
			request.AddString("eventKey", "GetReachedLevel");
		}
		/// <summary>
		/// Wraps the server reply as a LogEventResponse; a reply that is not GSData becomes null
		/// before wrapping.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse(response as GSData);
		}
	}

	/// <summary>
	/// The same event sent as a LogChallengeEventRequest, with the challenge instance id added
	/// through SetChallengeInstanceId.
	/// </summary>
	public class LogChallengeEventRequest_GetReachedLevel : GSTypedRequest<LogChallengeEventRequest_GetReachedLevel, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GetReachedLevel() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GetReachedLevel");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse(response as GSData);
		}
		
		/// <summary>
		/// Adds the id under challengeInstanceId and returns the same request, so it can be chained
		/// after construction.
		/// </summary>
		public LogChallengeEventRequest_GetReachedLevel SetChallengeInstanceId(string challengeInstanceId)
		{
            request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	}
}
