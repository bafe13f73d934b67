/*
 * Marks the selected character as healed, loads and spawns its feeding animal from Resources, and
 * places the side walls just outside the screen edges.
 */
using UnityEngine;

public class Feed_Scene : MonoBehaviour
{
	public BoxCollider2D LeftWall;
	public BoxCollider2D RightWall;
	
	void Start()
	{
		// Only existing keys are updated, and no new entry is added.
		if(Game_Controller.HealedAnimal.ContainsKey(Game_Controller.SelectedCharacter))
		{
			Game_Controller.HealedAnimal[Game_Controller.SelectedCharacter] = true;
		}
		
		GameObject AnimalPrefab = Resources.Load("FeedAnimals/"+Game_Controller.SelectedCharacter, typeof(GameObject)) as GameObject;
		if(AnimalPrefab != null)
		{
			AnimalPrefab = Instantiate(AnimalPrefab) as GameObject;
		}
		
		Vector3 posSave = LeftWall.transform.position;
		// Subtracting half the collider width puts the wall's inner edge on the screen's left
		// edge, and adding it does the same on the right.
		posSave.x = Camera.main.ScreenToWorldPoint(Vector3.zero).x-LeftWall.size.x*0.5f;
		LeftWall.transform.position = posSave;
		
		posSave = RightWall.transform.position;
		posSave.x = Camera.main.ScreenToWorldPoint(Vector3.one*Screen.width).x+RightWall.size.x*0.5f;
		RightWall.transform.position = posSave;
	}
}
