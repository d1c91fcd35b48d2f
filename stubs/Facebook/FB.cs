// Stand-in of the Facebook Unity SDK: never logged in; a login answers cancelled, Graph calls and dialogs answer an error, callbacks run at once.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Only GET exists here, while the SDK's HttpMethod also has POST and DELETE.
    /// </summary>
    public enum HttpMethod { GET }

    /// <summary>
    /// The SDK's OGActionType also has TURN, which this stub lacks.
    /// </summary>
    public enum OGActionType { SEND, ASKFOR }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    public interface IShareResult : IResult { }

    public class AccessToken
    {
        // Stays null: the stand-in never logs in.
        public static AccessToken CurrentAccessToken { get { return null; } }

        public string TokenString { get; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }
    }

    class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RequestID { get { return null; } }
        public IEnumerable<string> To { get { return null; } }

        public static Result Cancel() { return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}", ResultDictionary = new Dictionary<string, object>() }; }
        public static Result Fail() { return new Result { Error = "Facebook is not available", RawResult = "{\"error\":\"Facebook is not available\"}", ResultDictionary = new Dictionary<string, object>() }; }
    }

    public static class FB
    {
        public static bool IsLoggedIn { get { return false; } }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null) callback(Result.Cancel());
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null) callback(Result.Cancel());
        }

        public static void LogOut() { }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            if (callback != null) callback(Result.Fail());
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null) callback(Result.Fail());
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null) callback(Result.Fail());
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null) callback(Result.Fail());
        }
    }
}
