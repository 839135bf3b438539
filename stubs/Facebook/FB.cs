// Stand-in for the Facebook SDK (Facebook.Unity): no one is logged in until a test's own call logs a user in or readies one for the game's login; the Graph API and app requests answer from that user.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, DELETE = 2 }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IAppRequestResult : IResult { }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    class Result : ILoginResult, IAppRequestResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        /// <summary>The app events and purchases logged: name and parameters.</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> AppEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static bool IsLoggedIn { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        internal static void Reset()
        {
            IsInitialized = false;
            IsLoggedIn = false;
            _user = null;
            AppEvents.Clear();
            Friends.Clear();
            Requests.Clear();
            SentRequests.Clear();
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            // valueToSum is dropped: only the event name and parameters are kept, while the SDK
            // also sends the summed value.
            AppEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(logEvent, parameters));
            UnityEngine.Debug.Log("FB: app event " + logEvent);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            // The amount and currency go only to the log; the SDK sends them with the purchase
            // event.
            AppEvents.Add(new KeyValuePair<string, Dictionary<string, object>>("fb_mobile_purchase", parameters));
            UnityEngine.Debug.Log("FB: purchase " + logPurchase + " " + currency);
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            UnityEngine.Debug.Log("FB: logged out");
        }

        /// <summary>Readies the user that the game's login logs in, as the player would in Facebook's own dialog.</summary>
        public static void ReadyTestUser(string id = "100", string name = "Player")
        {
            _user = User(id, name);
        }

        /// <summary>Logs a readied user in at once (before the start, a resumed session).</summary>
        public static void LogInTestUser(string id = "100", string name = "Player")
        {
            ReadyTestUser(id, name);
            IsLoggedIn = true;
            UnityEngine.Debug.Log("FB: logged in");
        }

        static Dictionary<string, object> _user;
        static readonly List<object> Friends = new List<object>();
        static readonly List<object> Requests = new List<object>();
        static int _requestCount;

        /// <summary>The app requests that the game sent: to whom and their data.</summary>
        public static readonly List<KeyValuePair<string, string>> SentRequests = new List<KeyValuePair<string, string>>();

        public static void AddTestFriend(string id, string name)
        {
            Friends.Add(User(id, name));
        }

        /// <summary>An app request that a friend sends the logged-in user.</summary>
        public static void SendTestRequest(string fromId, string data)
        {
            Requests.Add(new Dictionary<string, object> { { "id", (++_requestCount).ToString() }, { "from", User(fromId, null) }, { "data", data } });
        }

        static Dictionary<string, object> User(string id, string name)
        {
            return new Dictionary<string, object> { { "id", id }, { "name", name } };
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // The permissions are ignored and no dialog opens: login succeeds only if a test
            // readied a user, otherwise the result is Cancelled.
            IsLoggedIn |= _user != null;
            UnityEngine.Debug.Log("FB: login " + (IsLoggedIn ? "succeeded" : "cancelled"));
            if (callback != null) callback(new Result { Cancelled = !IsLoggedIn });
        }

        /// <summary>The Graph API paths that the game asks: me, me/friends, me/apprequests, a user's picture, and a request's delete.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = new Result();
            // formData and any query string are ignored, and only the paths listed above answer,
            // unlike the Graph API.
            var path = query.Split('?')[0].Trim('/');
            if (!IsLoggedIn) result.Error = "Not logged in";
            else if (method == HttpMethod.DELETE) result.ResultDictionary = new Dictionary<string, object> { { "success", Requests.RemoveAll(r => (string)((Dictionary<string, object>)r)["id"] == path) > 0 } };
            else if (path == "me") result.ResultDictionary = _user;
            else if (path == "me/friends") result.ResultDictionary = new Dictionary<string, object> { { "data", new List<object>(Friends) } };
            else if (path == "me/apprequests") result.ResultDictionary = new Dictionary<string, object> { { "data", new List<object>(Requests) } };
            else if (path.EndsWith("/picture")) result.Texture = new Texture2D(50, 50);
            else result.Error = "Unknown path " + path;
            // The callback runs before API returns, whereas the SDK calls it once its network
            // request ends.
            if (callback != null) callback(result);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            var result = new Result();
            // No request dialog is shown; message, title, filters and limits are ignored, and only
            // each recipient with the data is kept.
            if (!IsLoggedIn) result.Error = "Not logged in";
            else foreach (var id in to) SentRequests.Add(new KeyValuePair<string, string>(id, data));
            UnityEngine.Debug.Log("FB: app request " + data + " " + (result.Error ?? "sent"));
            if (callback != null) callback(result);
        }
    }
}
