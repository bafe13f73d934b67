using UnityEngine;
using System.Collections;

/// <summary>
/// One animal in the waiting room. Spawns its prefab as a child and, when tapped, loads the animal's
/// own scene ("_" + AnimalName).
/// </summary>
public class CharacterSelect_Character : Touchable_Abstract
{
	public string AnimalName;
	public GameObject AnimalPrefab;

	// Touch radius in world units, converted to pixels in Start.
	public float TouchRadius = 1.0f;

	Transform MyTransform;

	void Awake()
	{
		MyTransform = transform;
	}

	protected override void Start()
	{
		base.Start();

		Vector3 worldPos = Camera.main.ScreenToWorldPoint(Vector3.zero);
		float screenDist = Camera.main.WorldToScreenPoint(worldPos + Vector3.right * TouchRadius).x;
		TestDistSqr = screenDist * screenDist;
	}

	public void SpawnMyAnimal()
	{
		if (AnimalPrefab)
		{
			GameObject animal = Instantiate(AnimalPrefab, MyTransform.position, MyTransform.rotation) as GameObject;
			animal.transform.parent = MyTransform;
		}

		if (!Game_Controller.HealedAnimal.ContainsKey(AnimalName))
			Game_Controller.HealedAnimal.Add(AnimalName, false);
	}

	protected override void OnTouchBegin(VirtualTouch.VTouch touch)
	{
		if (Game_Controller.isLoading)
			return;

		Game_Controller.SelectedCharacter = AnimalName;
		Game_Controller.characterWasSelected = true;
		GUI_Controller.SwitchScene("_" + AnimalName, GUI_Controller.TransitionType.Curtain);
	}

	protected override void MyTouchTest(VirtualTouch.VTouch touch)
	{
		TestPos = Camera.main.WorldToScreenPoint(MyTransform.position);
		base.MyTouchTest(touch);
	}
}
