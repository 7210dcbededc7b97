// Stand-in for Unity's Gizmos and Graphics drawing calls: they draw nothing; Gizmos keep their colour and matrix.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }

		internal static void ResetState() { color = Color.white; matrix = Matrix4x4.identity; }
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture) { }
	}
}
