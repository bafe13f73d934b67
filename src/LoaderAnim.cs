/*
 * At start, calls Play with an empty name, -1 and false on every SpriteAnimsHelper on this object
 * or its children.
 */
using UnityEngine;

public class LoaderAnim : MonoBehaviour {
	
	private SpriteAnimsHelper[] LoaderAnims;
	
	private void Start () {
		LoaderAnims = GetComponentsInChildren<SpriteAnimsHelper>();
		foreach (SpriteAnimsHelper anim in LoaderAnims)
		{
			anim.Play("", -1 , false);
		}
	}
}
