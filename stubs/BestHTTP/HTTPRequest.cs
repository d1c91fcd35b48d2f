// Small working replacement of BestHTTP: real HTTP through System.Net.Http. A request runs on a Task; its result is applied on the main thread
// from the Update of a hidden MonoBehaviour, and coroutines can wait on the request (it is an IEnumerator that runs until the request ends).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Only Get and Post exist here, while BestHTTP's HTTPMethods also has Head, Put, Delete, Patch
    /// and more.
    /// </summary>
    public enum HTTPMethods { Get, Post }

    /// <summary>
    /// BestHTTP also has Queued and Aborted states, which this stub lacks, so a request here goes
    /// from Initial straight to Processing and has no way to be aborted.
    /// </summary>
    public enum HTTPRequestStates { Initial, Processing, Finished, Error, ConnectionTimedOut, TimedOut }

    public static class HTTPManager
    {
        // Kept for the caller; the replacement always uses the platform's TLS.
        public static bool UseAlternateSSLDefaultValue { get; set; }
    }

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
        public byte[] Data { get; internal set; }
        /// <summary>
        /// A 304 Not Modified counts as a failure here, unlike BestHTTP, whose IsSuccess also
        /// treats 304 as success.
        /// </summary>
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public string DataAsText { get { return Data == null ? null : Encoding.UTF8.GetString(Data); } }
    }

    public class HTTPRequest : IEnumerator
    {
        static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = ConnectTimeout }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        readonly HTTPMethods method;
        readonly StringBuilder formBody = new StringBuilder();
        byte[] rawBody;
        Dictionary<string, string> rawHeaders;

        // Written by the worker task, applied on the main thread by Finish().
        HTTPResponse pendingResponse;
        Exception pendingException;
        HTTPRequestStates pendingState;

        public Uri Uri { get; private set; }
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get) { }

        public HTTPRequest(Uri uri, HTTPMethods method)
        {
            Uri = uri;
            this.method = method;
            State = HTTPRequestStates.Initial;
        }

        public void AddField(string fieldName, string value, Encoding encoding)
        {
            if (formBody.Length > 0) formBody.Append('&');
            formBody.Append(HttpUtility.UrlEncode(fieldName, encoding ?? Encoding.UTF8)).Append('=').Append(HttpUtility.UrlEncode(value ?? string.Empty, encoding ?? Encoding.UTF8));
        }

        // Sends the form exactly as Unity encodes it (its body bytes and content type).
        public void SetFields(WWWForm form)
        {
            rawBody = form.data;
            rawHeaders = form.headers;
        }

        public HTTPRequest Send()
        {
            if (State != HTTPRequestStates.Initial) return this;
            State = HTTPRequestStates.Processing;
            HTTPUpdateDelegator.EnsureRunning();

            HttpRequestMessage message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, Uri);
            if (rawBody != null)
            {
                message.Content = new ByteArrayContent(rawBody);
                if (rawHeaders != null)
                {
                    foreach (KeyValuePair<string, string> header in rawHeaders)
                    {
                        if (!message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value)) message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }
            else if (method == HTTPMethods.Post)
            {
                message.Content = new ByteArrayContent(Encoding.ASCII.GetBytes(formBody.ToString()));
                message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            Task.Run(() => Run(message));
            return this;
        }

        async Task Run(HttpRequestMessage message)
        {
            using (CancellationTokenSource timeout = new CancellationTokenSource(Timeout))
            {
                try
                {
                    using (HttpResponseMessage reply = await client.SendAsync(message, timeout.Token).ConfigureAwait(false))
                    {
                        byte[] data = await reply.Content.ReadAsByteArrayAsync(timeout.Token).ConfigureAwait(false);
                        pendingResponse = new HTTPResponse { StatusCode = (int)reply.StatusCode, Message = reply.ReasonPhrase, Data = data };
                        pendingState = HTTPRequestStates.Finished;
                    }
                }
                catch (Exception e)
                {
                    pendingException = e;
                    if (timeout.IsCancellationRequested) pendingState = HTTPRequestStates.TimedOut;
                    else if (IsTimeout(e)) pendingState = HTTPRequestStates.ConnectionTimedOut;
                    else pendingState = HTTPRequestStates.Error;
                }
                finally
                {
                    message.Dispose();
                }
            }
            HTTPUpdateDelegator.Completed.Enqueue(this);
        }

        static bool IsTimeout(Exception e)
        {
            for (; e != null; e = e.InnerException)
            {
                if (e is TimeoutException) return true;
            }
            return false;
        }

        internal void Finish()
        {
            Response = pendingResponse;
            Exception = pendingException;
            State = pendingState;
        }

        // A coroutine that yields this request resumes once the request has ended.
        public object Current { get { return null; } }
        public bool MoveNext() { return State == HTTPRequestStates.Initial || State == HTTPRequestStates.Processing; }
        public void Reset() { }
    }

    // The hidden object that hands finished requests back to the main thread, from the engine's frame loop.
    class HTTPUpdateDelegator : MonoBehaviour
    {
        internal static readonly ConcurrentQueue<HTTPRequest> Completed = new ConcurrentQueue<HTTPRequest>();
        static HTTPUpdateDelegator instance;

        internal static void EnsureRunning()
        {
            if (instance != null) return;
            GameObject go = new GameObject("HTTP Update Delegator");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<HTTPUpdateDelegator>();
        }

        void Update()
        {
            HTTPRequest request;
            while (Completed.TryDequeue(out request)) request.Finish();
        }
    }
}
