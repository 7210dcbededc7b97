// Stand-in for Unity's LayerMask: the built-in layers, and the game's named layers numbered from 8 as they are first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		static List<string> names = new List<string>();

		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }

		public static int NameToLayer(string layerName)
		{
			int i = System.Array.IndexOf(builtIn, layerName);
			if (i >= 0 && layerName != "") return i;
			if (!names.Contains(layerName)) names.Add(layerName);
			return 8 + names.IndexOf(layerName);
		}
		internal static void ResetState() { names = new List<string>(); }
	}
}
