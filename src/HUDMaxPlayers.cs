/*
 * Steps a player-count label through the preset options list, clamped at both ends. OnEnable snaps
 * value to its place in the list, or to the first entry if it is absent: the default 10 gives
 * index 4, while 7 becomes 2.
 */
using UnityEngine;

public class HUDMaxPlayers : MonoBehaviour
{
	public int value = 10;
	public int[] options = new int[10] {2,4,6,8,10,12,14,16,18,20};
	
	private int index;
	private UILabel label;
	
	void OnEnable()
	{
		label = GetComponent<UILabel>();
		
		// update value if it is not one of the preset options
		index = 0;
		for(int i = 0; i < options.Length; i++)
		{
			if(value == options[i])
			{
				index = i;
				break;
			}
		}
		
		value = options[index];
		label.text = value.ToString();
	}
	
	public void Increment()
	{
		index++;
		if(index >= options.Length)
			index = options.Length -1;

		value = options[index];
		label.text = value.ToString();
    }
	
    public void Decrement()
    {
        index--;
        if (index < 0)
            index = 0;

        value = options[index];
        label.text = value.ToString();
    }
}
