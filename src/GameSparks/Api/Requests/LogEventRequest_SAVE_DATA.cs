//-----------------------------------------------------------------
// Save User Data
//-----------------------------------------------------------------

namespace GameSparks.Api.Requests{
	using GameSparks.Core;
	using GameSparks.Api.Responses;

	/// <summary>
	/// Sends the SAVE_DATA event; the payload travels in the UserJSON string attribute, set through
	/// Set_UserJSON before sending.
	/// </summary>
	public class LogEventRequest_SAVE_DATA : GSTypedRequest<LogEventRequest_SAVE_DATA, LogEventResponse>
	{
		public LogEventRequest_SAVE_DATA() : base("LogEventRequest"){
			request.AddString("eventKey", "SAVE_DATA");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse(response as GSData);
		}

		/// <summary>
		/// Stores the given string as is under UserJSON and returns this request, so construction
		/// and setting fit in one expression; the globally qualified return type is just this
		/// class.
		/// </summary>
		public global::GameSparks.Api.Requests.LogEventRequest_SAVE_DATA Set_UserJSON(string value)
		{
			request.AddString("UserJSON", value);
			return this;
		}

	}

	/// <summary>
	/// The challenge version accepts both the challenge instance id and the same UserJSON payload,
	/// in either order, since each setter returns the request.
	/// </summary>
	public class LogChallengeEventRequest_SAVE_DATA : GSTypedRequest<LogChallengeEventRequest_SAVE_DATA, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_SAVE_DATA() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "SAVE_DATA");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast turns a non-GSData reply into null before it is wrapped.
			return new LogChallengeEventResponse(response as GSData);
		}
		
		public LogChallengeEventRequest_SAVE_DATA SetChallengeInstanceId(string challengeInstanceId)
		{
            request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public global::GameSparks.Api.Requests.LogChallengeEventRequest_SAVE_DATA Set_UserJSON(string value)
		{
			request.AddString("UserJSON", value);
			return this;
		}

	}
}
