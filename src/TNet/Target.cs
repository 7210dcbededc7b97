namespace TNet
{
	public enum Target
	{
		All,		// All players
		AllSaved,	// All players (including future joining players)
		Others,		// All other players
		OthersSaved,// All other players (including future joining players)
		Host,		// Just the host/server
		Broadcast,	// Broadcast
	}
}
