using UnityEngine;

/// <summary>
/// One frame of an atlas: its rectangle in the atlas texture, in 0..1 UV units (origin at the
/// bottom left, as texture offset and scale use it).
/// </summary>
[System.Serializable]
public class TPAtlasTexture
{
	public Rect UVRect;
}
