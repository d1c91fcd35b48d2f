/*
 * Turns either a BestHTTP request or a WWW into the same two strings, text and error, that request
 * callbacks read.
 */
using System;

using UnityEngine;

using BestHTTP;

public class ServerResponse
{
    private String m_error;
    private String m_text;

    public ServerResponse(HTTPRequest request)
    {
        HTTPResponse response = request.Response;

        // With a response, error is null on success or the status message otherwise; with no
        // response, only the exception message is kept and text stays null.
        if (response != null)
        {
			error = response.IsSuccess ? null : response.Message;
			text = response.DataAsText;
        } else if (request.Exception != null) {
			error = request.Exception.Message;
		}
    }

    public ServerResponse(WWW response)
    {
        error = response.error;
        text = response.text;
    }

    public string text
    {
        set
        {
            this.m_text = value;
        }

        get
        {
            return m_text;
        }
    }

    public string error
    {
        set
        {
            this.m_error = value;
        }

        get
        {
            return m_error;
        }
    }
}
