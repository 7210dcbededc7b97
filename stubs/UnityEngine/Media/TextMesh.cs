// Stand-in for Unity's TextMesh: holds the text it would draw in the world.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text = "";
	}
}
