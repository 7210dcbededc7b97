/*
 * Holds one networked player's match flags: side, joined, spectating and dead.
 */
using UnityEngine;

public class MultiplayerPlayer
{
	public TNet.Player player;
	public int side;
	public bool joinedGame;
	public bool spectating;
	public bool dead;

	public MultiplayerPlayer(TNet.Player player)
	{
		this.player = player;
	}
}
