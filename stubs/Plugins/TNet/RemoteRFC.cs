// Stand-in part of TNet: one RFC that went out to the remote players, as TNManager.SentToRemote records it.
namespace TNet
{
	public class RemoteRFC
	{
		/// <summary>The remote player it went to, or null for every remote player in the channel.</summary>
		public Player to;
		/// <summary>The Target it was sent with (Others when it went to one player).</summary>
		public Target target;
		public TNObject obj;
		public byte rfcID;
		public object[] args;
	}
}
