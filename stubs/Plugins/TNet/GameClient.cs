// Stand-in for TNet's GameClient: the channel flag, and UDP packets written to nowhere (no remote machine here).
using System.IO;
using System.Net;

namespace TNet
{
	public class GameClient
	{
		public bool isInChannel { get; set; }

		public BinaryWriter BeginSend(Packet type)
		{
			BinaryWriter writer = new BinaryWriter(new MemoryStream());
			writer.Write((byte)type);
			return writer;
		}

		public void EndSend(IPEndPoint ip) { }
	}
}
