// Stand-in for the game's web servers (external IP, version list, server list, news line, stat log, analytics): an HTTP proxy endpoint on 127.0.0.1 that answers by path, whatever the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Runs a loopback HTTP listener that answers GET-style requests by the last segment of the request
/// path. Start reads news.txt, binds the listener (port 0 picks a free one), and starts a
/// background accept thread. Each connection is handled on the thread pool: Serve reads only the
/// request head, records and logs the URL, and sends back a plain-text 200 whose body comes from
/// Answer. The server list is shared and locked; an entry is keyed by caller address plus start
/// time, which addserver bumps until unique and update or remove look up. Stop ends the listener,
/// so the accept loop returns.
/// </summary>
public class WebServer
{
	class Entry
	{
		public uint id;
		public string name, ip, version;
		public int hasPassword, mode, maxPlayers, numPlayers, timeStarted, timeUpdated;
	}

	public int Port;
	/// <summary>Every request's absolute URL, in arrival order; lock the list while reading it.</summary>
	public List<string> Requests = new List<string>();
	/// <summary>The news line, "url;text", read from news.txt beside the assembly.</summary>
	public string News = string.Empty;
	/// <summary>The compatible-version list, "v1;v2;...".</summary>
	public string CompatibleVersions = "1.0.4";
	/// <summary>Each request's URL is also written here when set.</summary>
	public TextWriter Log;

	readonly List<Entry> servers = new List<Entry>();
	uint nextId = 1;
	TcpListener listener;

	public static WebServer Start(int port)
	{
		WebServer server = new WebServer();
		string newsFile = Path.Combine(AppContext.BaseDirectory, "news.txt");
		if (File.Exists(newsFile))
			server.News = File.ReadAllText(newsFile).TrimEnd('\r', '\n');
		server.listener = new TcpListener(IPAddress.Loopback, port);
		server.listener.Start();
		server.Port = ((IPEndPoint)server.listener.LocalEndpoint).Port;
		new Thread(server.Accept) { IsBackground = true }.Start();
		return server;
	}

	public void Stop()
	{
		listener.Stop();
	}

	public static void Main(string[] args)
	{
		WebServer server = Start(args.Length > 0 ? int.Parse(args[0]) : 0);
		server.Log = args.Length > 1 ? new StreamWriter(args[1], true) { AutoFlush = true } : Console.Out;
		Console.WriteLine("WebServices listening on 127.0.0.1:" + server.Port + " (http_proxy=http://127.0.0.1:" + server.Port + ")");
		Thread.Sleep(Timeout.Infinite);
	}

	void Accept()
	{
		while (true)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				string[] requestLine = ReadHead(stream).Split('\n')[0].Trim().Split(' ');
				if (requestLine.Length < 2)
					return;
				string target = requestLine[1];
				Uri uri = new Uri(target.StartsWith("/") ? "http://127.0.0.1" + target : target);
				lock (Requests)
					Requests.Add(uri.AbsoluteUri);
				if (Log != null)
					lock (Log)
						Log.WriteLine(requestLine[0] + " " + uri.AbsoluteUri);
				string body = Answer(uri, ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString());
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
			catch (IOException) { }
		}
	}

	static string ReadHead(NetworkStream stream)
	{
		StringBuilder head = new StringBuilder();
		byte[] buffer = new byte[4096];
		int read;
		while (head.ToString().IndexOf("\r\n\r\n", StringComparison.Ordinal) < 0 && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
			head.Append(Encoding.ASCII.GetString(buffer, 0, read));
		return head.ToString();
	}

	string Answer(Uri uri, string callerIP)
	{
		string page = uri.AbsolutePath.Substring(uri.AbsolutePath.LastIndexOf('/') + 1);
		Dictionary<string, string> query = new Dictionary<string, string>();
		foreach (string pair in uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			query[eq < 0 ? pair : pair.Substring(0, eq)] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
		}
		int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		if (page == "getip.php")
			return callerIP;
		if (page.StartsWith("vcomp-"))
			return CompatibleVersions;
		if (page.StartsWith("nettext-"))
			return News;
		lock (servers)
		{
			switch (page)
			{
				case "addserver.php":
					Entry entry = new Entry { id = nextId++, ip = callerIP, timeStarted = now, timeUpdated = now };
					string value;
					if (!query.TryGetValue("servername", out entry.name) || !query.TryGetValue("version", out entry.version))
						return "Error: missing servername or version";
					if (!int.TryParse(query.TryGetValue("haspassword", out value) ? value : null, out entry.hasPassword)
						|| !int.TryParse(query.TryGetValue("gamemode", out value) ? value : null, out entry.mode)
						|| !int.TryParse(query.TryGetValue("maxplayers", out value) ? value : null, out entry.maxPlayers)
						|| !int.TryParse(query.TryGetValue("numplayers", out value) ? value : null, out entry.numPlayers))
						return "Error: bad haspassword, gamemode, maxplayers or numplayers";
					// A server is known by its caller's address and start time, so both must be unique together.
					while (Find(callerIP, entry.timeStarted) != null)
						entry.timeStarted++;
					servers.Add(entry);
					return entry.timeStarted.ToString();
				case "updateserver.php":
					int numPlayers, timeStarted;
					Entry updated = int.TryParse(query.TryGetValue("timestarted", out value) ? value : null, out timeStarted) ? Find(callerIP, timeStarted) : null;
					if (updated == null || !int.TryParse(query.TryGetValue("numplayers", out value) ? value : null, out numPlayers))
						return "Error: server not found";
					updated.numPlayers = numPlayers;
					updated.timeUpdated = now;
					return "OK";
				case "removeserver.php":
					servers.RemoveAll(s => s.ip == callerIP && (!query.ContainsKey("timestarted") || s.timeStarted.ToString() == query["timestarted"]));
					return "OK";
				case "getserverlist.php":
					StringBuilder list = new StringBuilder(now.ToString());
					foreach (Entry s in servers)
						list.Append("<br>" + s.id + ";" + s.name + ";" + s.ip + ";" + s.hasPassword + ";" + s.mode + ";" + s.maxPlayers + ";" + s.numPlayers + ";" + s.version + ";" + s.timeUpdated);
					return list.ToString();
			}
		}
		// The stat log (addstat.php) and any other page, such as the analytics hits: recorded above.
		return "OK";
	}

	Entry Find(string ip, int timeStarted)
	{
		return servers.Find(s => s.ip == ip && s.timeStarted == timeStarted);
	}
}
