/*
 * Builds a tube mesh through a list of rope point transforms and keeps it updated. Setup prepares
 * the components and calls Resetup, which sizes the vertex arrays, precomputes the ring offsets
 * and runs CreateMesh(true) to write vertices and triangles. After that, OnWillRenderObject raises
 * a flag, and the next LateUpdate rewrites only the vertex data so the tube follows the points
 * while it is visible. SpitRope hands the points from a given collider onward to a new RopeMesh on
 * that point.
 */
using UnityEngine;
using System.Collections.Generic;

public class RopeMesh : MonoBehaviour
{
	public Transform[] ropePoints;
	public int ropeSides = 8;
	public float ropeRadius = 0.05f;
	public bool flipTris = false;

	private Mesh mesh;
	private MeshFilter meshFilter;
	private Vector3[] verts;
	private Vector3[] normals;
	private Vector2[] uvs;
	private Vector4[] tangents;
	private int[] tris;
	private int numSegments;
	private float anglePerVert;
	private float oneOverRadius;
	private float oneOverDistanceBetween2Segments;
	private float uvXMul;
	private float uvYMul;
	private float[] pointXOffsets;
	private float[] pointZOffsets;
	/// <summary>
	/// Set by OnWillRenderObject and cleared by LateUpdate, so vertex updates run only in frames
	/// where a camera was about to draw this rope.
	/// </summary>
	private bool isRendering;

	void OnEnable()
	{
		Setup();
	}

	public void Setup()
	{
		if (ropePoints == null || ropePoints.Length == 0)
		{
			// With no points there is nothing to build, so the mesh stays null and LateUpdate
			// skips rebuilding.
			return;
		}

		mesh = new Mesh();
		meshFilter = GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		if (GetComponent<MeshRenderer>() == null)
		{
			gameObject.AddComponent<MeshRenderer>();
		}
		renderer.enabled = true;
		
		// Fewer than three sides cannot enclose a tube, so the count is raised to three.
		if (ropeSides < 3)
		{
			ropeSides = 3;
		}

		Resetup();
	}

	public void Resetup()
	{
		numSegments = ropePoints.Length;

		// One extra vertex per ring repeats the first side at the seam so texture x can run from 0
		// to 1; with 8 sides and 3 points that gives 9 per ring and 27 vertices.
		int vertsPerSide = ropeSides + 1;
		verts = new Vector3[numSegments * vertsPerSide];
		normals = new Vector3[numSegments * vertsPerSide];
		uvs = new Vector2[numSegments * vertsPerSide];
		tangents = new Vector4[numSegments * vertsPerSide];
		tris = new int[(numSegments - 1) * vertsPerSide * 6];

		anglePerVert = (2f * Mathf.PI) / ropeSides;
		oneOverRadius = 1f / ropeRadius;

		Vector2 pos1 = Vector2.zero;
		Vector2 pos2 = pos1;
		pos1.x = ropeRadius * Mathf.Cos(anglePerVert * 0);
		pos1.y = ropeRadius * Mathf.Sin(anglePerVert * 0);
		pos2.x = ropeRadius * Mathf.Cos(anglePerVert * 2);
		pos2.y = ropeRadius * Mathf.Sin(anglePerVert * 2);
		// Chord between ring points two sides apart; for 8 sides at radius r it spans a quarter
		// turn, r times the square root of 2, and its inverse scales tangents to unit length.
		oneOverDistanceBetween2Segments = 1f / Vector2.Distance(pos1, pos2);
		uvXMul = 1f / ropeSides;
		uvYMul = 1f / (numSegments - 1);

		pointXOffsets = new float[ropeSides];
		pointZOffsets = new float[ropeSides];

		// Ring offsets lie in the local XZ plane, so the cross-section of the tube is drawn around
		// the Y axis.
		for (int i = 0; i < ropeSides; i++)
		{
			pointXOffsets[i] = ropeRadius * Mathf.Cos(anglePerVert * i);
			pointZOffsets[i] = ropeRadius * Mathf.Sin(anglePerVert * i);
		}

		CreateMesh(true);
	}

	// split the rope in two at splitAtCollider
	public void SpitRope(Collider splitAtCollider)
	{
		// find the rope point we will split at
		int splitIndex = -1;
		for (int i = 0; i < ropePoints.Length; i++)
		{
			if (ropePoints[i].collider == splitAtCollider)
			{
				splitIndex = i;
				break;
			}
		}

		// couldn't find
		if (splitIndex < 0)
		{
			Debug.Log ("Did not find collider");
			return;
		}

		// add a ropemesh onto the split point for the second rope
		RopeMesh ropeMesh = ropePoints [splitIndex].gameObject.AddComponent<RopeMesh> ();
		ropeMesh.ropeSides = ropeSides;
		ropeMesh.ropeRadius = ropeRadius;
		ropeMesh.flipTris = flipTris;

		// recompile the rope points arrays
		List<Transform> firstRopePoints = new List<Transform> (ropePoints.Length);
		List<Transform> secondRopePoints = new List<Transform> (ropePoints.Length);
		
		for (int ropeIndex = 0; ropeIndex < ropePoints.Length; ropeIndex++) {
			// The split point itself starts the second rope; splitting at index 0 leaves the first
			// rope with no points, which is handled below by hiding its renderer.
			if( splitIndex <= ropeIndex ) {
				secondRopePoints.Add( ropePoints[ropeIndex] );
			}
			else {
				firstRopePoints.Add( ropePoints[ropeIndex] );
			}
		}

		ropePoints = firstRopePoints.ToArray ();
		ropeMesh.ropePoints = secondRopePoints.ToArray ();
		ropeMesh.Setup ();
		if (ropePoints.Length > 0)
		{
			Resetup();
		}
		else
		{
			renderer.enabled = false;
		}
	}

	void LateUpdate()
	{
		if (!isRendering)
		{
			return;
		}
		isRendering = false;

		if (mesh != null)
		{
			CreateMesh(false);
		}
	}

	void OnWillRenderObject()
	{
		isRendering = true;
	}

	[ContextMenu("Create Mesh")]
	void CreateMesh (bool complete)
	{
		if (ropePoints == null || ropePoints.Length < 1)
		{
			Debug.LogError("Rope requires 2 or more points");
			return;
		}

		Vector3 v;
		Vector3 center;
		Vector3 next;
		Vector3 after = Vector3.zero;
		Vector4 tangent = Vector4.zero;
		Vector2 uv = Vector2.zero;
		Vector3 originalPos = ropePoints[0].position;
		int vertsPerSide = ropeSides + 1;

		for (int segment = 0; segment < numSegments; segment++)
		{
			next = ropePoints[segment].position;
			// Ring centers are taken in the first point's local space, so the mesh is positioned
			// relative to that point.
			center = ropePoints[0].InverseTransformPoint(next);

			for (int side = 0; side < vertsPerSide; side++)
			{
				// The seam column reuses the offsets of side 0, and the before and after indices
				// wrap the same way; for example, side 0 of 8 has neighbors 7 and 1.
				int sideIndex = side;
				if (side == ropeSides)
				{
					sideIndex = 0;
				}
				int beforeSideIndex = sideIndex - 1;
				if (beforeSideIndex < 0)
				{
					beforeSideIndex = ropeSides - 1;
				}
				int afterSideIndex = sideIndex + 1;
				if (afterSideIndex == ropeSides)
				{
					afterSideIndex = 0;
				}

				v = center;
				v.x = v.x + pointXOffsets[sideIndex];
				v.z = v.z + pointZOffsets[sideIndex];
				v.y = v.y;

				uv.x = side * uvXMul;
				uv.y = segment * uvYMul;
				
				verts[(segment * vertsPerSide) + side] = v;
				// Every offset has length ropeRadius, so multiplying by its inverse gives a unit
				// normal pointing outward from the center.
				normals[(segment * vertsPerSide) + side] = (v - center) * oneOverRadius;

				v.x = next.x + pointXOffsets[beforeSideIndex];
				v.z = next.z + pointZOffsets[beforeSideIndex];
				v.y = next.y - originalPos.y;
				after.x = next.x + pointXOffsets[afterSideIndex];
				after.z = next.z + pointZOffsets[afterSideIndex];
				after.y = next.y - originalPos.y;
				// The tangent points from the previous side's ring point to the next side's; both
				// share the same y, so only the XZ offsets contribute, and the chord inverse
				// scales the result to unit length.
				after = (after - v) * oneOverDistanceBetween2Segments;
				tangent.x = after.x;
				tangent.y = after.y;
				tangent.z = after.z;
				tangent.w = 1f;

				tangents[(segment * vertsPerSide) + side] = tangent;
				uvs[(segment * vertsPerSide) + side] = uv;
			}

			// Triangles join each ring to the one before it, two per side; flipTris swaps two
			// indices in each to reverse the winding and so the visible face.
			if (complete && segment > 0)
			{
				for (int side = 0; side < ropeSides; side++)
				{
					tris[((segment - 1) * (ropeSides * 6)) + (side * 6) + 0] = ((segment - 1) * vertsPerSide) + side + 1;

					if (flipTris)
					{
						tris[((segment - 1) * (ropeSides * 6)) + (side * 6) + 1] = (segment * vertsPerSide) + side + 0;
						tris[((segment - 1) * (ropeSides * 6)) + (side * 6) + 2] = ((segment - 1) * vertsPerSide) + side + 0;
					}
					else
					{
						tris[((segment - 1) * (ropeSides * 6)) + (side * 6) + 1] = ((segment - 1) * vertsPerSide) + side + 0;
						tris[((segment - 1) * (ropeSides * 6)) + (side * 6) + 2] = (segment * vertsPerSide) + side + 0;
					}

					tris[((segment - 1) * (ropeSides * 6)) + (side * 6) + 3] = (segment * vertsPerSide) + side + 1;

					if (flipTris)
					{
						tris[((segment - 1) * (ropeSides * 6)) + (side * 6) + 4] = (segment * vertsPerSide) + side + 0;
						tris[((segment - 1) * (ropeSides * 6)) + (side * 6) + 5] = ((segment - 1) * vertsPerSide) + side + 1;
					}
					else
					{
						tris[((segment - 1) * (ropeSides * 6)) + (side * 6) + 4] = ((segment - 1) * vertsPerSide) + side + 1;
						tris[((segment - 1) * (ropeSides * 6)) + (side * 6) + 5] = (segment * vertsPerSide) + side + 0;
					}
				}
			}
		}

		if (complete)
		{
			// A full build clears the mesh first so the new vertex count cannot conflict with old
			// triangle indices.
			mesh.Clear();
			mesh.vertices = verts;
			mesh.normals = normals;
			mesh.tangents = tangents;
			mesh.uv = uvs;
			mesh.triangles = tris;
			meshFilter.sharedMesh = mesh;
		}
		else
		{
			// The topology does not change between frames, so only the vertex data is refreshed.
			mesh.vertices = verts;
			mesh.normals = normals;
			mesh.tangents = tangents;
			mesh.uv = uvs;
		}
	}
}
