// Stand-in for Unity's Mesh and MeshFilter: vertex data kept in memory, with real bounds and normals.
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
		internal MeshFilter instanceOwner;

		public Mesh() { }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); } }
		public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
		public Vector4[] tangents { get { return Copy(tans); } set { tans = Copy(value); } }
		public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(uvs2); } set { uvs2 = Copy(value); } }
		public Color[] colors { get { return Copy(cols); } set { cols = Copy(value); } }
		public int vertexCount { get { return verts.Length; } }
		public Bounds bounds { get { return box; } set { box = value; } }

		public int subMeshCount
		{
			get { return subMeshes.Length; }
			set
			{
				int[][] s = new int[Mathf.Max(1, value)][];
				for (int i = 0; i < s.Length; i++) s[i] = i < subMeshes.Length ? subMeshes[i] : new int[0];
				subMeshes = s;
			}
		}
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
		public int[] GetTriangles(int submesh) { return Copy(subMeshes[submesh]); }
		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh >= subMeshes.Length) subMeshCount = submesh + 1;
			int[][] s = (int[][])subMeshes.Clone();
			s[submesh] = Copy(triangles);
			subMeshes = s;
			RecalculateBounds();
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

		/// <summary>Each vertex gets the normalised sum of the (area-weighted) normals of its triangles.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			foreach (int[] tris in subMeshes)
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					int a = tris[i], b = tris[i + 1], c = tris[i + 2];
					Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
					n[a] += face; n[b] += face; n[c] += face;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}

		public void Optimize() { }
		public void MarkDynamic() { }
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;

		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
		/// <summary>The mesh, copied for this filter alone the first time it is asked for, as Unity does.</summary>
		public Mesh mesh
		{
			get
			{
				if (shared == null) { shared = new Mesh(); shared.instanceOwner = this; }
				else if (!ReferenceEquals(shared.instanceOwner, this))
				{
					Mesh copy = (Mesh)Object.Instantiate(shared);
					copy.name = shared.name + " Instance";
					copy.instanceOwner = this;
					shared = copy;
				}
				return shared;
			}
			set { shared = value; }
		}
	}
}
