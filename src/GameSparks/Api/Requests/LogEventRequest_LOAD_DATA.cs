//-----------------------------------------------------------------
// Load User Data
//-----------------------------------------------------------------

namespace GameSparks.Api.Requests{
	using GameSparks.Core;
	using GameSparks.Api.Responses;

	/// <summary>
	/// Sends the LOAD_DATA event with only its eventKey set and no other attributes; the reply is
	/// read as a LogEventResponse.
	/// </summary>
	public class LogEventRequest_LOAD_DATA : GSTypedRequest<LogEventRequest_LOAD_DATA, LogEventResponse>
	{
		public LogEventRequest_LOAD_DATA() : base("LogEventRequest"){
			request.AddString("eventKey", "LOAD_DATA");
		}
		/// <summary>
		/// A reply that is not GSData reaches the LogEventResponse constructor as null, because of
		/// the as cast.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse(response as GSData);
		}
	}

	/// <summary>
	/// Challenge version of LOAD_DATA, sent as a LogChallengeEventRequest.
	/// </summary>
	public class LogChallengeEventRequest_LOAD_DATA : GSTypedRequest<LogChallengeEventRequest_LOAD_DATA, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_LOAD_DATA() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "LOAD_DATA");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse(response as GSData);
		}
		
		/// <summary>
		/// Stores the id under challengeInstanceId and returns this, so it chains after the
		/// constructor.
		/// </summary>
		public LogChallengeEventRequest_LOAD_DATA SetChallengeInstanceId(string challengeInstanceId)
		{
            request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	}
}
