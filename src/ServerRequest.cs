/*
 * Single-use HTTP POST helper built on BestHTTP: createRequest puts the component on a new
 * GameObject, callers add fields, then send once. Sending joins HOST_MELRIRIA with the path,
 * starts the request, stores the callbacks and runs getResult, which waits for the request, calls
 * one callback and destroys the GameObject a frame later. Fields are kept in two stores: m_Fields
 * feeds sendRequest and the WWWForm feeds sendSessionRequest.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Security;
using BestHTTP;

/// <summary>
	/// HTTP post request.
	/// </summary> 
public class ServerRequest : MonoBehaviour
{
	// Scheme and host of the game server; the MELRIRIA_SERVER environment variable (e.g. "http://127.0.0.1:PORT") overrides it.
	public static string HOST_MELRIRIA { get { return System.Environment.GetEnvironmentVariable("MELRIRIA_SERVER") ?? "https://game-server.example"; } }
    private WWWForm form = new WWWForm();

    public delegate void OnCompletion(ServerResponse completedRequest);

    public delegate void OnFailure(ServerResponse completedRequest);

	private OnCompletion onCompletion;

	private OnFailure onFailure;

	private List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>> ();

	void OnDestroy()
	{
		onCompletion = null;
		onFailure = null;
	}

	public static  ServerRequest createRequest()
	{ 
		GameObject request  = new GameObject("ServerRequest");

		return  request.AddComponent<ServerRequest>();
	}

    /// <summary>
    /// Integers go into both stores, the list copy as val.ToString(), so 42 is sent as "42" either
    /// way.
    /// </summary>
    public void addField(string fieldName, int val)
    {
		form.AddField(fieldName, val);

		m_Fields.Add (new KeyValuePair<string, string> (fieldName, val.ToString()));
    }

    public void addField(string fieldName, string val)
    {
		// A null key or value is logged and skipped, so the request goes out without that field;
		// addFields drops entries the same way.
		if(fieldName == null || val == null)
		{
			MelriRia.LogManager.sharedManager.LogWarnning(string.Format("ServerRequest field key or value is null key:{0} value:{1}",fieldName,val));
			return;
		}

		m_Fields.Add (new KeyValuePair<string, string> (fieldName, val));
        form.AddField(fieldName, val);
    }

	public void addFields(Dictionary<string, string> parameters)
	{
		foreach (var item in parameters)
		{
			addField(item.Key,item.Value);
		}
	}

    public void sendRequest(string requestUrl)
    {
        sendRequest(requestUrl, null, null);
    }

    public void sendRequest(string requestUrl, OnCompletion onCompletion)
    {
        sendRequest(requestUrl, onCompletion, null);
    }

    public void sendRequest(string requestUrl, OnCompletion onCompletion, OnFailure onFailure)
    {
		// Path and host are joined with one slash, so "login.php" becomes HOST_MELRIRIA +
		// "/login.php"; a leading slash in requestUrl would give two.
		string url = string.Format("{0}/{1}", HOST_MELRIRIA, requestUrl);
        HTTPRequest httpRequest = new HTTPRequest(new Uri(url), HTTPMethods.Post);
		foreach (KeyValuePair<string, string> field in m_Fields) {
			// Fields are sent UTF-8 encoded, in the order they were added.
			httpRequest.AddField(field.Key, field.Value,System.Text.Encoding.UTF8);
		}
		httpRequest.Send();
        this.onCompletion = onCompletion;
        this.onFailure = onFailure;
        StartCoroutine(getResult(httpRequest));
    }

    public void sendSessionRequest(string requestUrl, string sessionId, OnCompletion onCompletion)
    {
		// The session id travels as the PHPSESSID query parameter; this path posts the WWWForm and
		// sets only the completion callback.
		string url = string.Format("{0}/{1}?PHPSESSID={2}", HOST_MELRIRIA, requestUrl,sessionId);
		HTTPRequest httpRequest = new HTTPRequest(new Uri(url), HTTPMethods.Post);
		httpRequest.SetFields (form);
		httpRequest.Send();
        this.onCompletion = onCompletion;
		StartCoroutine(getResult(httpRequest));
    }

	IEnumerator getResult(HTTPRequest www)
	{
		// HTTPRequest can be yielded as a coroutine, so execution resumes only once the request
		// has ended.
		yield return StartCoroutine (www);

		// Finished means a response arrived, even one with an error status, so onCompletion can
		// get a ServerResponse whose error is set; timeouts and connection errors go to onFailure.
		if (www.State == HTTPRequestStates.Finished)
		{
			if (onCompletion != null)
			{
				onCompletion(new ServerResponse(www));
			}
		}
		else
		{
			if (onFailure != null)
			{
				onFailure(new ServerResponse(www));
			}

			if (www.State == HTTPRequestStates.TimedOut)
				Debug.LogError("error www: Processing the request Timed Out --- " + www.Uri);
			else if (www.State == HTTPRequestStates.ConnectionTimedOut)
				Debug.LogError("error www: Connection Timed Out --- " + www.Uri);
			else
				Debug.LogError("error www: " + www.Uri);
		}

		yield return null;

		// Destroying the GameObject ends this ServerRequest, so each instance serves a single
		// send.
		Destroy(gameObject);
	}

    IEnumerator getResult(WWW www)
    {
        yield return www;

        // A WWW result counts as success when error is null or empty.
        if (www.error == null || www.error == string.Empty)
        {
            if (onCompletion != null)
            { 
                onCompletion(new ServerResponse(www));
            }
        }
        else
        {
            if (onFailure != null)
            {
                onFailure(new ServerResponse(www));
            }

            Debug.LogError("error www: " + www.error + " --- " + www.url);
        }

        yield return null;

        Destroy(gameObject);
    }
}
