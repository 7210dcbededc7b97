// Stand-in for the NGUI plug-in's UIPopupList: holds its items and chosen value; a click opens or closes it, and arrow keys step the value while open.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value;
	bool open;

	public bool isOpen { get { return open; } }

	void OnClick() { open = !open; }

	public void OnKey(KeyCode key)
	{
		if (!open) return;
		int i = items.IndexOf(value);
		if (key == KeyCode.UpArrow && i > 0) value = items[i - 1];
		else if (key == KeyCode.DownArrow && i < items.Count - 1) value = items[i + 1];
		else if (key == KeyCode.Return || key == KeyCode.Escape) open = false;
	}
}
