// Stands in for the Unity engine: the UnityEngine.Rendering names the game sets on its renderers.
// Nothing is rendered; the values are only kept.
namespace UnityEngine.Rendering
{
	public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }

	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

	public sealed class SortingGroup : Behaviour
	{
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
	}
}
