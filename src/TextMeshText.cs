using UnityEngine;

// The text of a floating hit text; every TextMesh on it (the text and any shadow copies) shows it.
public class TextMeshText : MonoBehaviour {

	public void SetText(string text) {
		foreach(TextMesh textMesh in GetComponentsInChildren<TextMesh>())
			textMesh.text = text;
	}
}
