// Stand-in for TNet's Player: one player in the channel, known by id and name.
namespace TNet
{
	public class Player
	{
		public int id;
		public string name = "Guest";

		public Player(string playerName) { name = playerName; }
	}
}
