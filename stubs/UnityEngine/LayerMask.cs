// Stand-in for the engine (UnityEngine): LayerMask and Space.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		// The engine's built-in layers; the project's own names get the next free user layers.
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, null, null, null };

		public static int NameToLayer(string layerName)
		{
			int i = names.IndexOf(layerName);
			if (i < 0 && names.Count < 32) {
				names.Add(layerName);
				i = names.Count - 1;
			}
			return i;
		}
	}

	public enum Space { World, Self }
}
