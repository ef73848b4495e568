// Stand-in for the Facebook SDK (not its code; sign-in services are not rebuilt): a plain local
// stand-in. FB.Init, then login signs in one local account and issues it a fresh access token, which
// the GameSparks stand-in checks by Account; share answers with a post id; Canvas.Pay always answers
// unpaid. Every answer reaches its callback on the next frame; before Init it is an error.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    public interface IPayResult : IResult { }

    sealed class Result : ILoginResult, IAccessTokenRefreshResult, IShareResult, IAppLinkResult, IPayResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
        public string PostId { get; set; }
        public string Url { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
        public DateTime ExpirationTime { get; internal set; }
    }

    public static class Constants
    {
        /// <summary>The game runs as a mobile app.</summary>
        public static bool IsMobile => true;
    }

    public static class AppEventName
    {
        public const string UnlockedAchievement = "unlocked_achievement";
    }

    public static class AppEventParameterName
    {
        public const string Description = "description";
    }

    public static class FB
    {
        const string AccountId = "10000000001", AccountName = "Local Player";
        static int posts;
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        internal static readonly List<string> appEvents = new List<string>();

        /// <summary>
        /// This is a fixed value here, while the SDK's AppId is the app id set in the project's
        /// Facebook settings.
        /// </summary>
        public static string AppId => "100000000000000";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>The last link shared (the example shows it).</summary>
        public static string SharedLink { get; private set; }

        internal static void Reset()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            posts = 0;
            SharedLink = null;
            appEvents.Clear();
        }

        /// <summary>The signed-in account the token was issued to, or null (what a server asks Facebook).</summary>
        internal static (string id, string name)? Account(string token) =>
            IsLoggedIn && token != null && token == AccessToken.CurrentAccessToken.TokenString ? (AccountId, AccountName) : null;

        public static void Init(Action onInitComplete = null)
        {
            Engine.posted.Enqueue(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        /// <summary>
        /// This ignores the permissions and shows no dialog: after Init it always succeeds with a
        /// new token, whereas the SDK's login asks the user and can be cancelled.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Answer(callback, () =>
            {
                AccessToken.CurrentAccessToken = NewToken();
                return TokenResult();
            });
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        /// <summary>
        /// Only contentURL is used; the SDK opens a share dialog with the title, description and
        /// photo, which this stub ignores.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Answer(callback, () =>
            {
                string postId = AccountId + "_" + ++posts;
                SharedLink = contentURL.ToString();
                return new Result { PostId = postId, RawResult = Json(new { postId, link = contentURL.ToString() }) };
            });
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            // Only the event name is kept, and valueToSum and parameters are dropped, whereas the
            // SDK sends them on to Facebook's app events.
            if (IsInitialized) appEvents.Add(logEvent);
        }

        /// <summary>The link the app was opened with: none here.</summary>
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) =>
            Answer(callback, () => new Result { Url = "", RawResult = Json(new { url = "" }) });

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                Answer(callback, () =>
                {
                    if (!IsLoggedIn) return new Result { Error = "No access token to refresh: not logged in", RawResult = Json(new { error = "not logged in" }) };
                    AccessToken.CurrentAccessToken.ExpirationTime = DateTime.Now.AddDays(60);
                    return TokenResult();
                });
            }

            /// <summary>The link that installed the app: none here.</summary>
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null) =>
                Answer(callback, () => new Result { Url = "", RawResult = Json(new { url = "" }) });
        }

        public static class Canvas
        {
            /// <summary>Always answers unpaid: no purchase can be made here.</summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                Answer(callback, () => new Result
                {
                    Error = "Payment not completed: payments are not available",
                    Cancelled = true,
                    RawResult = Json(new { product, error = "payments are not available", cancelled = true })
                });
            }
        }

        static AccessToken NewToken() =>
            new AccessToken { TokenString = Guid.NewGuid().ToString("N"), UserId = AccountId, ExpirationTime = DateTime.Now.AddDays(60) };

        static Result TokenResult()
        {
            var token = AccessToken.CurrentAccessToken;
            return new Result { AccessToken = token, RawResult = Json(new { access_token = token.TokenString, user_id = token.UserId, expiration = token.ExpirationTime.ToString("o") }) };
        }

        static string Json(object value) => JsonSerializer.Serialize(value, options);

        /// <summary>Works out the answer on the next frame and hands it to the callback; before Init, an error.</summary>
        static void Answer<T>(FacebookDelegate<T> callback, Func<Result> answer) where T : IResult
        {
            Engine.posted.Enqueue(() =>
            {
                var result = IsInitialized ? answer() : new Result { Error = "FB.Init has not been called", RawResult = Json(new { error = "not initialized" }) };
                callback?.Invoke((T)(IResult)result);
            });
        }
    }
}
