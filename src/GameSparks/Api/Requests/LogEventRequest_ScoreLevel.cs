//-----------------------------------------------------------------
// Save User Score
//-----------------------------------------------------------------

namespace GameSparks.Api.Requests{
	using GameSparks.Core;
	using GameSparks.Api.Responses;

	/// <summary>
	/// Reports a score for a level, with Score sent as a number taken from a long and Level sent as
	/// a string.
	/// </summary>
	public class LogEventRequest_ScoreLevel : GSTypedRequest<LogEventRequest_ScoreLevel, LogEventResponse>
	{
		public LogEventRequest_ScoreLevel() : base("LogEventRequest"){
			request.AddString("eventKey", "ScoreLevel");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse(response as GSData);
		}

		/// <summary>
		/// Setters chain, for example new
		/// LogEventRequest_ScoreLevel().Set_Score(1200).Set_Level("3") builds a request with Score
		/// 1200 and Level "3".
		/// </summary>
		public global::GameSparks.Api.Requests.LogEventRequest_ScoreLevel Set_Score(long value)
		{
			request.AddNumber("Score", value);
			return this;
		}
		public global::GameSparks.Api.Requests.LogEventRequest_ScoreLevel Set_Level(string value)
		{
			request.AddString("Level", value);
			return this;
		}

	}
}
