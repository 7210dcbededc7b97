// Stand-in for the NGUI plug-in's UITable: Reposition lists its active children by name; nothing is drawn, so no cell sizes are laid out.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public List<Transform> children = new List<Transform>();

	public void Reposition()
	{
		children.Clear();
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) children.Add(child);
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
	}
}
