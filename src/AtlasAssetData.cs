/*
 * Holds an atlas reference and two lists of frame keys and frame textures as a Unity asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasAssetData : ScriptableObject 
{
	public TPAtlas TexturePackerAtlas;
	public List<string> FramesKeys = new List<string>();
	public List<TPAtlasTexture> FramesValues = new List<TPAtlasTexture>();
};
