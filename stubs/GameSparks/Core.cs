// Stand-in for the GameSparks SDK (not its code): the data objects that requests and answers are
// made of, and the typed requests, whose Send is answered by the in-process server (Server.cs) on
// the next frame, like a network call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace GameSparks.Core
{
    /// <summary>Named values: strings, numbers, nested data and lists of data; JSON shows them.</summary>
    public class GSData
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        protected readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public string GetString(string name) => data.TryGetValue(name, out var v) ? v as string : null;

        public long? GetLong(string name) => data.TryGetValue(name, out var v) && v is long l ? l : (long?)null;

        public GSData GetGSData(string name) => data.TryGetValue(name, out var v) ? v as GSData : null;

        public List<GSData> GetGSDataList(string name) => data.TryGetValue(name, out var v) ? v as List<GSData> : null;

        public string JSON => JsonSerializer.Serialize(Plain(this), options);

        internal bool Has(string name) => data.ContainsKey(name);

        public override string ToString() => JSON;

        internal GSData Set(string name, object value)
        {
            data[name] = value;
            return this;
        }

        static object Plain(object value) => value switch
        {
            GSData d => d.data.ToDictionary(p => p.Key, p => Plain(p.Value)),
            List<GSData> list => list.Select(Plain).ToList(),
            _ => value
        };
    }

    /// <summary>An answer of the server as it arrives, before the request types it.</summary>
    public class GSObject : GSData { }

    public class GSRequestData : GSData
    {
        public GSRequestData AddString(string name, string value)
        {
            data[name] = value;
            return this;
        }

        public GSRequestData AddNumber(string name, long value)
        {
            data[name] = value;
            return this;
        }
    }

    public abstract class GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
    {
        protected readonly GSRequestData request = new GSRequestData();
        readonly string requestType;

        protected GSTypedRequest(string requestType) { this.requestType = requestType; }

        protected abstract GSTypedResponse BuildResponse(GSObject response);

        /// <summary>The server handles the request and the callback gets its answer on the next frame.</summary>
        public void Send(Action<TResponse> callback)
        {
            Engine.posted.Enqueue(() =>
            {
                var response = (TResponse)BuildResponse(Server.Answer(requestType, request));
                callback?.Invoke(response);
            });
        }
    }

    public class GSTypedResponse
    {
        protected readonly GSData response;

        public GSTypedResponse(GSData response) { this.response = response; }

        public GSData Errors => response.GetGSData("error");

        public bool HasErrors => Errors != null;

        public GSData ScriptData => response.GetGSData("scriptData");

        public string JSON => response.JSON;
    }
}
