using UnityEngine;
using System.Collections.Generic;

// The multiplayer chat window. A message added on one machine is shown to every player, as a
// ChatLabel line in the table; only the newest maxLines lines are kept.
public class ChatInput : MonoBehaviour {

	public static ChatInput ChatWindow;

	public ChatLabel linePrefab;
	public UITable table;
	public int maxLines = 8;

	private List<ChatLabel> lines = new List<ChatLabel>();
	private int linesAdded = 0;
	private TNObject tnObject;

	const byte TNetRFC_ShowMessage = 1;

	void Awake() {
		ChatWindow = this;
		tnObject = GetComponent<TNObject>();
	}

	public void AddMessageToChat(string text, string sender, int kind) {
		if(tnObject)
			tnObject.Send(TNetRFC_ShowMessage, TNet.Target.All, text, sender, kind);
		else
			ShowMessage(text, sender, kind);
	}

	[TNet.RFC(TNetRFC_ShowMessage)]
	void ShowMessage(string text, string sender, int kind) {
		GameObject lineObject = (GameObject)Instantiate(linePrefab.gameObject);
		lineObject.SetActive(true);
		lineObject.name = "Line" + linesAdded.ToString("D6");	// the table sorts its children by name
		linesAdded++;
		lineObject.transform.parent = table.transform;
		lineObject.transform.localScale = linePrefab.transform.localScale;

		ChatLabel line = lineObject.GetComponent<ChatLabel>();
		line.SetMessage(text, sender, kind);
		lines.Add(line);
		while(lines.Count > maxLines)
			RemoveLine(0);
		table.Reposition();
	}

	void RemoveLine(int index) {
		if(lines[index]) {
			lines[index].gameObject.SetActive(false);
			Destroy(lines[index].gameObject);
		}
		lines.RemoveAt(index);
	}

	public static void ClearChat() {
		if(ChatWindow == null)
			return;
		while(ChatWindow.lines.Count > 0)
			ChatWindow.RemoveLine(0);
		ChatWindow.table.Reposition();
	}
}
