/*
 * Groups a TNet Buffer with an IPEndPoint in one value.
 */
using System.Net;

namespace TNet
{
public struct Datagram
{
	public Buffer buffer;
	public IPEndPoint ip;
}
}
