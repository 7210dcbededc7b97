using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A named group of paths, as the PathManager organises them.
/// </summary>
[System.Serializable]
public class WaypointLayer
{
	public string name = "Layer";
	public Color colour = new Color(1, 1, 1, .75f);
	public List<WaypointPath> paths = new List<WaypointPath>();
}
