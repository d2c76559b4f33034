// Stand-in for Unity's WWW: a real HTTP GET run on a background task; a coroutine that yields it resumes
// when it is done. Response headers use Unity's keys (upper case, "STATUS" = the status line).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly Task m_task;

		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
		public string error { get; private set; }
		public string text { get; private set; } = "";

		internal bool isDone { get { return m_task.IsCompleted; } }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_task = Task.Run(() => Get(url, headers));
		}

		void Get(string url, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
				foreach (KeyValuePair<string, string> h in headers)
				{
					request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				HttpResponseMessage response = s_client.Send(request);
				responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
				foreach (var h in response.Headers)
				{
					responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				}
				foreach (var h in response.Content.Headers)
				{
					responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				}
				text = response.Content.ReadAsStringAsync().Result;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		// form encoding: space -> '+', lower-case hex escapes
		public static string EscapeURL(string s)
		{
			return HttpUtility.UrlEncode(s);
		}
	}
}
