/*
 * Scales the object to world units per pixel, set once: 2 × 5 / 1136 ≈ 0.0088, times customScale.
 */
using UnityEngine;

public class MakePixelPerfectStandalone : MonoBehaviour
{
	public float baseOrthoSize = 5.0f;
	public float baseTargetScreenHeight = 1136.0f;
	public float customScale = 1.0f;
    void Awake()
	{
		transform.localScale = Vector3.one * ((2.0f * baseOrthoSize / baseTargetScreenHeight) * customScale);
	}
}
