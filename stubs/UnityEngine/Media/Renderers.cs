// Stand-in for Unity's renderers, lights and LOD groups: they draw nothing and keep their settings and materials.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool isEnabled = true;
		Material[] mats = new Material[0];

		public bool castShadows = true;
		public bool receiveShadows = true;
		public int lightmapIndex = -1;
		public int sortingOrder;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		/// <summary>Nothing is culled here: a renderer counts as seen while it is enabled on an active object.</summary>
		public bool isVisible { get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; } }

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
		public Material[] materials
		{
			get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
			set { sharedMaterials = value; }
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

		internal virtual bool LocalBounds(out Bounds local) { local = default(Bounds); return false; }

		/// <summary>World-space box around what the renderer would draw (a point at its position when it has no mesh).</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local;
				if (transform == null) return default(Bounds);
				if (!LocalBounds(out local)) return new Bounds(transform.position, Vector3.zero);
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 min = local.min, max = local.max;
				Bounds world = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
					world.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override bool LocalBounds(out Bounds local)
		{
			MeshFilter f = GetComponent<MeshFilter>();
			Mesh mesh = f != null ? f.sharedMesh : null;
			local = mesh != null ? mesh.bounds : default(Bounds);
			return mesh != null;
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public Bounds localBounds;
		public bool updateWhenOffscreen;

		internal override bool LocalBounds(out Bounds local)
		{
			local = sharedMesh != null ? sharedMesh.bounds : localBounds;
			return true;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public bool autodestruct;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public bool useWorldSpace = true;
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;

		public int positionCount { get { return positions.Length; } }
		public void SetVertexCount(int count)
		{
			Vector3[] p = new Vector3[Mathf.Max(0, count)];
			System.Array.Copy(positions, p, Mathf.Min(p.Length, positions.Length));
			positions = p;
		}
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			Vector3[] p = (Vector3[])positions.Clone();
			p[index] = position;
			positions = p;
		}
		public Vector3 GetPosition(int index) { return positions[index]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

		internal override bool LocalBounds(out Bounds local)
		{
			local = default(Bounds);
			if (positions.Length == 0 || useWorldSpace) return false;
			local = new Bounds(positions[0], Vector3.zero);
			foreach (Vector3 p in positions) local.Encapsulate(p);
			return true;
		}
	}

	public class ParticleSystemRenderer : Renderer { }

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightShadows shadows;
		public float shadowStrength = 1f;
		public int cullingMask = -1;
		public Texture cookie;
	}

	public class LODGroup : Component
	{
		bool isEnabled = true;
		int forcedLevel = -1;

		public float size = 1f;
		public Vector3 localReferencePoint;
		public int lodCount = 1;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		/// <summary>Holds the forced level (-1 gives the choice back); nothing is drawn.</summary>
		public void ForceLOD(int index) { forcedLevel = index; }
		public void RecalculateBounds() { }
	}

	public class Projector : Behaviour
	{
		public float nearClipPlane = 0.1f, farClipPlane = 100f, fieldOfView = 60f, aspectRatio = 1f, orthographicSize = 10f;
		public bool orthographic;
		public int ignoreLayers;
		public Material material;
	}
}
