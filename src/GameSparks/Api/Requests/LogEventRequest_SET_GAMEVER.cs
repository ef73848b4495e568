//-----------------------------------------------------------------
// SetGameVer
//-----------------------------------------------------------------

namespace GameSparks.Api.Requests{
	using GameSparks.Core;
	using GameSparks.Api.Responses;

	/// <summary>
	/// Sends SET_GAMEVER with the version carried as a string under GameVer, so a numeric version
	/// such as GameManager's GameVer float must be turned into text before Set_GameVer.
	/// </summary>
	public class LogEventRequest_SET_GAMEVER : GSTypedRequest<LogEventRequest_SET_GAMEVER, LogEventResponse>
	{
		public LogEventRequest_SET_GAMEVER() : base("LogEventRequest"){
			request.AddString("eventKey", "SET_GAMEVER");
		}
		/// <summary>
		/// Wraps the reply as a LogEventResponse; a reply that is not GSData arrives as null
		/// through the as cast.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse(response as GSData);
		}

		/// <summary>
		/// Adds the GameVer attribute and returns this, so it chains off the constructor.
		/// </summary>
		public global::GameSparks.Api.Requests.LogEventRequest_SET_GAMEVER Set_GameVer(string value)
		{
			request.AddString("GameVer", value);
			return this;
		}

	}

	/// <summary>
	/// Challenge form of SET_GAMEVER, sent as a LogChallengeEventRequest.
	/// </summary>
	public class LogChallengeEventRequest_SET_GAMEVER : GSTypedRequest<LogChallengeEventRequest_SET_GAMEVER, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_SET_GAMEVER() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "SET_GAMEVER");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse(response as GSData);
		}
		
		public LogChallengeEventRequest_SET_GAMEVER SetChallengeInstanceId(string challengeInstanceId)
		{
            request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// Both setters on this class return the request, so the challenge id and the version can
		/// be set in either order.
		/// </summary>
		public global::GameSparks.Api.Requests.LogChallengeEventRequest_SET_GAMEVER Set_GameVer(string value)
		{
			request.AddString("GameVer", value);
			return this;
		}

	}
}
