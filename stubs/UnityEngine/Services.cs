// Stand-in for Unity Analytics, Unity Ads (2.x), Social (SocialPlatforms), the Android Java bridge and WWW.EscapeURL:
// each prints what it is asked ("[analytics]", "[ads]", "[social]", "[android]"); ads and sign-in answer on later frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Platform services are imitated by printing each request to Debug.Output. Sign-in and ad
    /// results come through PlayerLoop.After on a later frame. They use the values that
    /// SignedInUser and Advertisement.Result held when the request was made, so later changes to
    /// those fields do not alter an answer already on its way.
    /// </summary>
    public static class Social
    {
        /// <summary>The signed-in platform user (the host's --social-user); null or empty: sign-in fails.</summary>
        public static string SignedInUser;
        public static ILocalUser localUser { get; private set; } = new LocalUser();

        static Social() => PlayerLoop.OnReset += () => localUser = new LocalUser();

        class LocalUser : ILocalUser
        {
            public string id { get; private set; } = "";
            public string userName { get; private set; } = "";
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                string user = SignedInUser;
                PlayerLoop.After(0f, () =>
                {
                    authenticated = !string.IsNullOrEmpty(user);
                    if (authenticated) id = userName = user;
                    Debug.Output.WriteLine(authenticated ? "[social] signed in as " + user : "[social] sign-in failed");
                    callback(authenticated);
                });
            }
        }
    }

    public class AndroidJavaObject
    {
        readonly string className;

        AndroidJavaObject(string className, bool quiet) => this.className = className;

        public AndroidJavaObject(string className, params object[] args) : this(className, true) => Print("new " + className, args);

        public void Call(string methodName, params object[] args) => Print(className + "." + methodName, args);
        public T Call<T>(string methodName, params object[] args) => Answer<T>(className + "." + methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(className + "." + methodName, args);
        public T GetStatic<T>(string fieldName) => Answer<T>(className + "." + fieldName, null);
        public override string ToString() => className;

        static T Answer<T>(string what, object[] args)
        {
            Print(what, args);
            // A string answer (a constant such as Intent.ACTION_SEND) is its own name, so the prints show which it was
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(what, true) : typeof(T) == typeof(string) ? (T)(object)what : default;
        }

        static void Print(string what, object[] args) =>
            Debug.Output.WriteLine("[android] " + what + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class WWW
    {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Output.WriteLine("[analytics] " + customEventName + " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}");
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            Debug.Output.WriteLine("[analytics] user " + userId);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>The result every shown ad ends with (the host's --ad-result).</summary>
        public static ShowResult Result = ShowResult.Finished;

        /// <summary>
        /// Always true in this stub, whereas Unity reports whether the placement has an ad ready.
        /// </summary>
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Output.WriteLine("[ads] showing " + placementId);
            ShowResult result = Result;
            PlayerLoop.After(3f, () =>
            {
                Debug.Output.WriteLine("[ads] " + placementId + ": " + result);
                options?.resultCallback?.Invoke(result);
            });
        }
    }
}
