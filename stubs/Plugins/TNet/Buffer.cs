// Stand-in for TNet's Buffer: only named by Datagram; nothing is sent over the wire here.
namespace TNet
{
	public class Buffer
	{
	}
}
