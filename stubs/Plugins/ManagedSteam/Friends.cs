// Stand-in for the ManagedSteam plug-in's friends API: the local user's name, and the overlay's web page (logged).
using UnityEngine;

namespace ManagedSteam
{
	public interface IFriends
	{
		string GetPersonaName();
		void ActivateGameOverlayToWebPage(string url);
	}

	public class SteamFriends : IFriends
	{
		public string GetPersonaName() { return Steam.UserName; }

		public void ActivateGameOverlayToWebPage(string url) { Debug.Log("Steam overlay: " + url); }
	}
}
