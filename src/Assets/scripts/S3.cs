using System;using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Ambassador for triggering the download/upload of a file to the S3 server.
/// </summary>
public class S3Get : MonoBehaviour
{
    // Internal.    
    public GameObject m_gameObject = null;    // Destroy this at the end of the coroutine.

    /// <summary>
    /// File to downloaded from the server.
    /// </summary>
    public string url = string.Empty;

    /// <summary>
    /// Sent as If-Modified-Since when not empty; an empty string fetches without that header.
    /// </summary>
    public string newer_than_date = string.Empty;

    /// <summary>
    /// The callback for when the download is complete.
    /// </summary>
    public S3Callback callback = null;

    /// <summary>
    /// Unity Start method. Call the WWW constructor to initiate the fetch from the S3
    /// server with appropriate callbacks.
    /// </summary>
    public IEnumerator Start()
    {
        var headers = new Dictionary<string, string>();
        if (newer_than_date != string.Empty)
        {
            headers.Add("If-Modified-Since", newer_than_date);
        }
        WWW www = new WWW(url, null, headers);    

        // Start the fetch and wait for completion.
        yield return www;

        // Signal the application controller.
        if (callback != null)
        {
            // Taken as success when the response has no STATUS header.
            string http_status = "200 OK";
            if (www.responseHeaders.ContainsKey("STATUS")) 
            {
                http_status = www.responseHeaders["STATUS"];
                // Strips the protocol prefix, so "HTTP/1.1 304 Not Modified" becomes "304 Not
                // Modified"; any other protocol version is left as it is.
                http_status = http_status.Replace("HTTP/1.1 ", string.Empty);
            }

            string last_modified = string.Empty;
            if (www.responseHeaders.ContainsKey("LAST-MODIFIED"))
            {
                last_modified = www.responseHeaders["LAST-MODIFIED"];
            }

            if (string.IsNullOrEmpty(www.error))
            {
                callback(http_status, www.text, last_modified);
            }
            else
            {
                // On error the status is the error text and the text and date are null, so
                // callbacks must allow for null.
                callback(www.error, null, null);
            }
        }

        // Destroy self.
        Destroy(m_gameObject);
    }
}

public class S3 
{
    // AGR_S3_URL points the game at another S3 server (e.g. one on this machine)
    private static string baseurl { get { return Environment.GetEnvironmentVariable("AGR_S3_URL") ?? "https://s3.amazonaws.com/"; } }
    private static string bucket = "sample-content-bucket";

    public static void Fetch(string endpoint, S3Callback callback, string newer_than_date="")
    {
        string url = baseurl + bucket + endpoint;
        // Unity runs the component's Start coroutine after this returns, so the callback never
        // comes during Fetch.
        GameObject gameObject = new GameObject();
        S3Get ambassador = gameObject.AddComponent<S3Get>();
        ambassador.url = url;
        ambassador.newer_than_date = newer_than_date;
        ambassador.callback = callback;
        ambassador.m_gameObject = gameObject;
    }
}
