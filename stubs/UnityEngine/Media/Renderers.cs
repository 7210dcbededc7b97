// Stand-in for Unity's renderers and LOD groups: they draw nothing and keep their settings and materials.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool isEnabled = true;
		Material[] mats = new Material[0];

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { Material[] m = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; m[0] = value; mats = m; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
		/// <summary>The first material, copied for this renderer alone the first time it is asked for, as Unity does.</summary>
		public Material material
		{
			get { return mats.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		Material Own(int index)
		{
			Material m = mats[index];
			if (m == null || m.IsInstanceOf(this)) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.instanceOwner = this;
			Material[] updated = (Material[])mats.Clone();
			updated[index] = copy;
			mats = updated;
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class LODGroup : Component
	{
		int forcedLevel = -1;

		/// <summary>Holds the forced level (-1 gives the choice back); nothing is drawn.</summary>
		public void ForceLOD(int index) { forcedLevel = index; }
	}
}
