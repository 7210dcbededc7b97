// Stand-in for Unity's WWW: an HTTP GET on a background task through the proxy that http_proxy names at the time of the request.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
		readonly Task task;
		byte[] data = new byte[0];
		string failure;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			task = Fetch();
		}

		async Task Fetch()
		{
			try
			{
				HttpResponseMessage response = await Client().GetAsync(url).ConfigureAwait(false);
				data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { failure = e.InnerException?.Message ?? e.Message; }
		}

		// HttpClient reads http_proxy once per process; the variable is read here for each request instead.
		static HttpClient Client()
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? "";
			lock (clients)
			{
				if (!clients.TryGetValue(proxy, out HttpClient client))
					clients[proxy] = client = new HttpClient(new HttpClientHandler { Proxy = proxy == "" ? null : new WebProxy(proxy), UseProxy = proxy != "" }) { Timeout = TimeSpan.FromSeconds(10) };
				return client;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? data : new byte[0]; } }
		public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(data) : ""; } }
		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
	}

	// Stand-in for Unity's Ping: a reachability check that always answers at once with a small time.
	public sealed class Ping
	{
		public Ping(string address) { ip = address; }
		public string ip { get; private set; }
		public bool isDone { get { return true; } }
		public int time { get { return 1; } }
		public void DestroyPing() { }
	}
}
