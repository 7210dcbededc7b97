// Stand-in for TNet's Packet: the packet types the game writes.
namespace TNet
{
	public enum Packet
	{
		Empty,
		RequestPing,
	}
}
