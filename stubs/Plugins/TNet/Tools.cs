// Stand-in for TNet's Tools: address resolution, and whether an address is this machine.
using System.Net;
using System.Net.NetworkInformation;

namespace TNet
{
	public static class Tools
	{
		public static IPEndPoint ResolveEndPoint(string address, int port)
		{
			IPAddress ip = ResolveAddress(address);
			return ip == null ? null : new IPEndPoint(ip, port);
		}

		public static IPAddress ResolveAddress(string address)
		{
			if (string.IsNullOrEmpty(address)) return null;
			if (address == "localhost") return IPAddress.Loopback;
			IPAddress ip;
			if (IPAddress.TryParse(address, out ip)) return ip;
			try
			{
				foreach (IPAddress a in Dns.GetHostAddresses(address))
					if (a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) return a;
			}
			catch (System.Exception) { }
			return null;
		}

		/// <summary>True for a loopback address or one of this machine's own interface addresses.</summary>
		public static bool IsThisMachine(IPAddress ip)
		{
			if (ip == null) return false;
			if (IPAddress.IsLoopback(ip)) return true;
			try
			{
				foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
					foreach (UnicastIPAddressInformation u in n.GetIPProperties().UnicastAddresses)
						if (u.Address.Equals(ip)) return true;
			}
			catch (System.Exception) { }
			return false;
		}
	}
}
