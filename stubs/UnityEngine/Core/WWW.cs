// Stand-in for Unity's WWW: an HTTP GET on a background task (HttpClient, through the proxy http_proxy names when the request starts).
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static HttpClient client;
		static string clientProxy;
		readonly Task task;
		byte[] data = new byte[0];
		string failure;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			// HttpClient reads http_proxy once per process; a new value (a new web-services port) needs a new client.
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			if (client == null || proxy != clientProxy)
			{
				HttpClientHandler handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
				if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
				client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
				clientProxy = proxy;
			}
			task = Fetch();
		}

		async Task Fetch()
		{
			try
			{
				HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);
				data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { failure = e.InnerException?.Message ?? e.Message; }
		}

		public bool isDone { get { return task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? data : new byte[0]; } }
		public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(data) : ""; } }
		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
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
