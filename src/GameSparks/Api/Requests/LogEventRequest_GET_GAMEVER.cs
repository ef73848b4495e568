//-----------------------------------------------------------------
// GetGameVer
//-----------------------------------------------------------------

namespace GameSparks.Api.Requests{
	using GameSparks.Core;
	using GameSparks.Api.Responses;

	/// <summary>
	/// Sends a LogEventRequest with eventKey GET_GAMEVER and no further attributes; the reply is
	/// read as a LogEventResponse.
	/// </summary>
	public class LogEventRequest_GET_GAMEVER : GSTypedRequest<LogEventRequest_GET_GAMEVER, LogEventResponse>
	{
		public LogEventRequest_GET_GAMEVER() : base("LogEventRequest"){
			request.AddString("eventKey", "GET_GAMEVER");
		}
		/// <summary>
		/// The as cast gives null when the raw response is not GSData, and that null is handed to
		/// the response constructor.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse(response as GSData);
		}
	}

	/// <summary>
	/// Challenge form of the same event; SetChallengeInstanceId attaches the challenge and returns
	/// this, so calls chain off the constructor.
	/// </summary>
	public class LogChallengeEventRequest_GET_GAMEVER : GSTypedRequest<LogChallengeEventRequest_GET_GAMEVER, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_GAMEVER() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_GAMEVER");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse(response as GSData);
		}
		
		public LogChallengeEventRequest_GET_GAMEVER SetChallengeInstanceId(string challengeInstanceId)
		{
            request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	}
}
