//-----------------------------------------------------------------
// Set Reached Level
//-----------------------------------------------------------------

namespace GameSparks.Api.Requests{
	using GameSparks.Core;
	using GameSparks.Api.Responses;

	/// <summary>
	/// Sends the reached level as a number under Level, whereas the ScoreLevel request sends its
	/// Level as a string.
	/// </summary>
	public class LogEventRequest_SetReachedLevel : GSTypedRequest<LogEventRequest_SetReachedLevel, LogEventResponse>
	{
		public LogEventRequest_SetReachedLevel() : base("LogEventRequest"){
			request.AddString("eventKey", "SetReachedLevel");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse(response as GSData);
		}

		/// <summary>
		/// Returns this so the setter chains off the constructor, for example new
		/// LogEventRequest_SetReachedLevel().Set_Level(5).
		/// </summary>
		public global::GameSparks.Api.Requests.LogEventRequest_SetReachedLevel Set_Level(long value)
		{
			request.AddNumber("Level", value);
			return this;
		}

	}
}
