// Stand-in for Unity's engine (UnityEngine): LayerMask (a small fixed layer table) and the Space enum.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		// The project's layers: Unity's built-in ones plus "Preview".
		static readonly string[] s_Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Preview" };

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			return Array.IndexOf(s_Layers, layerName);
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_Layers.Length ? s_Layers[layer] : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public enum Space
	{
		World = 0,
		Self = 1
	}
}
