// Stand-in for the ManagedSteam plug-in's SteamTypes: the 64-bit Steam ID of a user or lobby.
namespace ManagedSteam.SteamTypes
{
	public struct SteamID
	{
		public ulong ID;

		public SteamID(ulong id) { ID = id; }

		public override string ToString() { return ID.ToString(); }
	}
}
