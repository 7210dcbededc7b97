// Stand-in for TNet's ServerList: the servers a lobby client knows of.
using System.Net;

namespace TNet
{
	public class ServerList
	{
		public class Entry
		{
			public string name;
			public IPEndPoint externalAddress;
			public IPEndPoint internalAddress;
		}

		public List<Entry> list = new List<Entry>();
	}
}
