/*
 * Cycles a label through zero to three trailing dots, once per second: at Time.time 6.3 the index
 * is 6 % 4 = 2. The plain text is restored on disable, and SetText must run before the first
 * Update.
 */
using UnityEngine;

public class DotsOnLabel : MonoBehaviour
{
    private UILabel uiLabel;
    private string text;
    private string[] texts = new string[4];

    void OnEnable()
    {
        uiLabel = GetComponent<UILabel>();
    }

    void OnDisable()
    {
        uiLabel.text = text;    
    }

    void Update()
    {
        uiLabel.text = texts[(int)Time.time % 4];
    }

    public void SetText(string newText)
    {
        text = newText;

        texts[0] = text;
        texts[1] = text + ".";
        texts[2] = text + "..";
        texts[3] = text + "...";
    }
}
