/*
 * Each LateUpdate, filters a UIInput's text to allowed characters and optional spaces, trims
 * leading whitespace and writes the result back, enabling associatedButton only at minCharacters
 * or more.
 */
using UnityEngine;

public class UILabelLimit : MonoBehaviour {
	private const string AllowedCharacters = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ!-_*$@()'";
	public int minCharacters = 0;
	public UIButton associatedButton;
	public bool allowSpaces = true;
	private UIInput uiInput;
	private string previousText = string.Empty;

	void OnEnable()
	{
		uiInput = GetComponent<UIInput>();
	}
	
	void LateUpdate()
	{
		string newText = uiInput.value;
		string outText = string.Empty;
		
		if(previousText != newText)
		{
			for(int i=0; i<newText.Length; ++i)
			{
				// && binds before ||, so a space passes only when allowSpaces is set; for example
				// " a#b" becomes " ab", then "ab" after trimming.
				if(newText[i] == ' ' && allowSpaces || AllowedCharacters.Contains(newText[i].ToString()))
				{
					outText += newText[i];
				}
			}
		}
		else outText = newText;
		outText = outText.TrimStart();

		if(outText.Length < minCharacters && associatedButton != null)
		{
			associatedButton.isEnabled = false;
		}
		else if(associatedButton)
		{
			associatedButton.isEnabled = true;
		}

		uiInput.value = outText;
	}
}
