// Stand-in for the Unity engine: WWW and WWWForm, a real HTTP POST through HttpClient (sent to WWW_SERVER when set).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	// Done when the response or the failure has arrived; a coroutine yielding it resumes then.
	public class WWW {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		internal static int pending;
		readonly Task<(string text, string error)> request;

		public WWW(string url, WWWForm form) {
			Interlocked.Increment(ref pending);
			request = post(target(url), form);
		}

		// WWW_SERVER (read per request) replaces the scheme, host and port, keeping the path and query.
		static string target(string url) {
			string server = Environment.GetEnvironmentVariable("WWW_SERVER");
			if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return url;
			return server.TrimEnd('/') + uri.PathAndQuery;
		}

		static async Task<(string, string)> post(string url, WWWForm form) {
			try {
				using (HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields))) {
					string body = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) return (body, (int)response.StatusCode + " " + response.ReasonPhrase);
					return (body, null);
				}
			} catch (Exception e) {
				return ("", e.Message);
			} finally {
				Interlocked.Decrement(ref pending);
			}
		}

		internal bool isDone { get { return request.IsCompleted; } }
		public string text { get { return isDone ? request.Result.text : ""; } }
		public string error { get { return isDone ? request.Result.error : null; } }
	}
}
