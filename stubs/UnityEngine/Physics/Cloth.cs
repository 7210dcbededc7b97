// Stand-in for Unity 4's cloth components: they hold their data; no cloth is simulated, so none tears by itself.
namespace UnityEngine
{
	public class Cloth : Component
	{
		public bool enabled = true;
	}

	public class InteractiveCloth : Cloth
	{
		/// <summary>Get-only in Unity; settable here so a host or test can stand in for a tear.</summary>
		public bool isTeared;
	}
}
