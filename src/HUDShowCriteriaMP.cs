/*
 * In multiplayer, turns off every widget and collider on this object so it is hidden and cannot be
 * clicked. Outside multiplayer it does nothing, and it never turns them back on.
 */
using UnityEngine;

public class HUDShowCriteriaMP : MonoBehaviour
{
    private UIWidget[] widgets;
    private Collider[] colliders;

    void OnEnable()
    {
        widgets = GetComponents<UIWidget>();
        colliders = GetComponents<Collider>();
        StateChanged();
    }

    void Start()
    {
        // for objects intialized on the first frame, the above code might be called before multiplayer is initialized, so we have to double check here
        if (MultiplayerSetup.InMultiplayer && GetComponent<HUDShowCriteria>())
        {
            // Removing HUDShowCriteria stops it from re-enabling the widgets on a later
            // HUDStateChanged.
            Destroy(GetComponent<HUDShowCriteria>());
            StateChanged();
        } 
    }

    void StateChanged()
    {
        if (!MultiplayerSetup.InMultiplayer)
            return;

        for (int i = 0; i < widgets.Length; i++)
            widgets[i].enabled = false;

        for (int i = 0; i < colliders.Length; i++)
            colliders[i].enabled = false;
    }
}
