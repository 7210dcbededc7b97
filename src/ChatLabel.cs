/*
 * Sets the UILabel on this object to the text, with "sender: " in front when a sender is given,
 * and picks the label's colour from the kind code.
 */
using UnityEngine;

// One line of the multiplayer chat, coloured by its kind.
public class ChatLabel : MonoBehaviour {

	// Kinds of chat line
	public const int RedTeam = 1;
	public const int GreenTeam = 2;
	public const int Event = 3;

	public Color messageColor = Color.white;
	public Color redTeamColor = Color.red;
	public Color greenTeamColor = Color.green;
	public Color eventColor = Color.yellow;

	public void SetMessage(string text, string sender, int kind) {
		UILabel label = GetComponent<UILabel>();
		label.text = string.IsNullOrEmpty(sender) ? text : sender + ": " + text;
		// Only kinds 1 to 3 get their own colour; any other value, 0 included, falls back to
		// messageColor.
		if(kind == RedTeam)
			label.color = redTeamColor;
		else if(kind == GreenTeam)
			label.color = greenTeamColor;
		else if(kind == Event)
			label.color = eventColor;
		else
			label.color = messageColor;
	}
}
