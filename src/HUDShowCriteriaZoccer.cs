/*
 * Enables this object's widgets and colliders only while its colourblind flag equals
 * ZoccerScene.Colourblind, rechecking on each ColourblindChange message. An object with the flag
 * ticked and one without it therefore swap places, with exactly one visible and clickable at a
 * time.
 */
using UnityEngine;

public class HUDShowCriteriaZoccer : MonoBehaviour 
{
	public bool colourblind;
    private UIWidget[] widgets;
    private Collider[] colliders;

    void OnEnable()
    {
        widgets = GetComponents<UIWidget>();
        colliders = GetComponents<Collider>();
        MessageManager.RegisterReceiver("ColourblindChange", StateChanged);
        StateChanged();
    }

    void OnDisable()
    {
        MessageManager.UnregisterReceiver("ColourblindChange", StateChanged);
    }

    void StateChanged()
    {
		if (colourblind == ZoccerScene.Colourblind)
        {

            for (int i = 0; i < widgets.Length; i++)
                widgets[i].enabled = true;

            for (int i = 0; i < colliders.Length; i++)
                colliders[i].enabled = true;
        }
        else
        {
            for (int i = 0; i < widgets.Length; i++)
                widgets[i].enabled = false;

            for (int i = 0; i < colliders.Length; i++)
                colliders[i].enabled = false;
        }
    }
}
