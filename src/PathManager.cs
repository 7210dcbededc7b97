using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Pathing/Path Manager")]
/// <summary>
/// This class holds the layer organization of the paths. It uses a singleton pattern
/// in order to ensure that there is "Only One" manager in a scene
/// </summary>
public class PathManager : MonoBehaviour
{
    private static PathManager _singleton = null;
    public static PathManager Instance
    {
        get
        {
            if (_singleton == null)
            {
                // try to find it first

                _singleton = (PathManager)GameObject.FindObjectOfType(typeof(PathManager));
            }

            return _singleton;
        }
    }

    Transform xform;

    public List<WaypointLayer> layers = new List<WaypointLayer>();
    public Color defaultLayerColour = new Color(1, 1, 1, .75f);
    public bool hideUnselectedPaths = true;

    public Transform XForm
    {
        get
        {
            if (xform == null) xform = transform;
            return xform;
        }
    }
}
