using UnityEngine;

/// <summary>
/// The packed atlas texture of an AtlasAssetData.
/// </summary>
[System.Serializable]
public class TPAtlas
{
	public Texture2D Texture;
}
