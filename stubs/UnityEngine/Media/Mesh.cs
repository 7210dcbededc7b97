// Stand-in for Unity's Mesh and MeshFilter: vertex data kept in memory, with real bounds.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		// Arrays are replaced, never changed in place, so a copied mesh never shares a change.
		Vector3[] verts = new Vector3[0];
		Vector3[] norms = new Vector3[0];
		Vector4[] tans = new Vector4[0];
		Vector2[] uvs = new Vector2[0];
		Vector2[] uvs2 = new Vector2[0];
		Color[] cols = new Color[0];
		int[][] subMeshes = { new int[0] };
		Bounds box;

		public Mesh() { }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); } }
		public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
		public Vector4[] tangents { get { return Copy(tans); } set { tans = Copy(value); } }
		public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }

		/// <summary>All submeshes' triangles; setting them makes one submesh and recomputes the bounds, as Unity does.</summary>
		public int[] triangles
		{
			get
			{
				System.Collections.Generic.List<int> all = new System.Collections.Generic.List<int>();
				foreach (int[] s in subMeshes) all.AddRange(s);
				return all.ToArray();
			}
			set
			{
				int[] t = Copy(value);
				foreach (int i in t)
					if (i < 0 || i >= verts.Length) { Debug.LogError("Mesh.triangles: some indices are out of the vertex range."); return; }
				subMeshes = new[] { t };
				RecalculateBounds();
			}
		}

		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout)
		{
			verts = new Vector3[0]; norms = new Vector3[0]; tans = new Vector4[0];
			uvs = new Vector2[0]; uvs2 = new Vector2[0]; cols = new Color[0];
			subMeshes = new[] { new int[0] };
			box = default(Bounds);
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { box = default(Bounds); return; }
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			box = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;

		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
	}
}
