using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static cache of the atlases, loaded by name through Resources.
/// </summary>
public static class TPackManager
{
	private static Dictionary<string, AtlasAssetData> atlases = new Dictionary<string, AtlasAssetData>();

	/// <summary>
	/// The atlas at Resources path name, loaded on first use.
	/// </summary>
	public static AtlasAssetData GetAtlas(string name)
	{
		AtlasAssetData atlas;
		if (!atlases.TryGetValue(name, out atlas))
		{
			atlas = Resources.Load(name, typeof(AtlasAssetData)) as AtlasAssetData;
			atlases[name] = atlas;
		}
		return atlas;
	}

	// Empties the cache between scenes, so the next use loads again.
	public static void clear()
	{
		atlases.Clear();
	}
}
