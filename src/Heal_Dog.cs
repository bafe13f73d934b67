/*
 * Runs the flea scene. Start spawns the foot prefab and links it back to this script, builds one
 * combined hair mesh, then releases the first wave as two batches of fleas. Every spawned flea
 * raises currentBugs, and the static BugDone lowers it through HealDogInstance. When the count
 * hits zero, NextWave either plays the foot animation and advances wave or, after Waves waves,
 * blocks input, plays the Burken finish and switches scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Heal_Dog : MonoBehaviour
{
	public GameObject[] BugPrefabs;
	public int MaxBugsPerScratch = 3;
	public Material HairMat;
	public Mesh[] HairMeshes;
	public int Waves = 3;
	public int Hairs = 75;
	public Vector2 HairSize;
	private int ScreenHairSizeX;
	private int ScreenHairSizeY;
	public Transform InitialSpawnPos;
	private Plane GamePlane;
	public GameObject FootPrefab;
	public Burken burken;
	private Animation FootAnim;
	private int wave;
	public AudioClip[] fleaShouts;
	private int currentBugs;
	
	private static Heal_Dog HealDogInstance;
	private GameObject HairMeshHolder;
	
	private IEnumerator Start()
	{
		GamePlane = new Plane(Vector3.back, Vector3.zero);
		
		HealDogInstance = this;
		if (FootPrefab != null)
		{
			GameObject FootObj = Instantiate(FootPrefab) as GameObject;
			if (FootObj != null)
			{
				FootAnim = FootObj.animation;
				FootAnimEvents FootScript = FootObj.GetComponentInChildren<FootAnimEvents>();
				if (FootScript != null)
				{
					FootScript.MyOwnerScript = this;
				}
			}
		}
		// Start is a coroutine; without a foot Animation it logs an error and stops, so no fleas
		// are spawned.
		if (FootAnim == null)
		{
			Debug.LogError("No foot O_o?");
			yield break;
		}
		
		// Converts HairSize from world units to pixels and halves it as a margin. If 1 unit spans
		// 80 px, the margin is 40, so x is drawn from 40 to width - 40.
		Vector3 screenSize = Camera.main.ScreenToWorldPoint(Vector3.zero);
		screenSize.x += (Camera.main.transform.right * HairSize.x).x;
		screenSize.y += (Camera.main.transform.up * HairSize.y).y;
		HairSize = Camera.main.WorldToScreenPoint(screenSize);
		ScreenHairSizeX = (int)HairSize.x / 2;
		ScreenHairSizeY = (int)HairSize.y / 2;
		
		SpawnSomeHairs();
		yield return new WaitForSeconds(1.5f);
		wave++;
		BugsLaugh();
		// Counted one above the fleas out until both batches are out, so catching the first batch
		// in between does not end the wave.
		currentBugs++;
		for (int i = 0; i < 2;i++)
		{
			int posX = Random.Range(ScreenHairSizeX, Screen.width - ScreenHairSizeX);
			int posY = Random.Range((int)Burken.BurkOnScreenSize.y + ScreenHairSizeY, Screen.height - ScreenHairSizeY);
			// Each random screen point is cast along the camera's forward onto the z = 0 plane.
			Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(posX, posY));
			Ray ray = new Ray(pos, Camera.main.transform.forward);
			float rayDist = 0;
			GamePlane.Raycast(ray, out rayDist);
			pos += Camera.main.transform.forward * rayDist;
			
			SpawnSomeBugs(pos);
			yield return new WaitForSeconds(0.75f);
		}
		// Removes the extra count; if both batches are already caught, this call reaches zero and
		// starts the next wave.
		BugDone();
		
		Burken.BurkAnim.Play();
	}
	
	private void SpawnSomeHairs()
	{
		HairMeshHolder = new GameObject("HairMeshHolder");
		HairMeshHolder.AddComponent<MeshFilter>();
		HairMeshHolder.AddComponent<MeshRenderer>();
		HairMeshHolder.renderer.material = HairMat;
		MeshFilter combinedMeshHolder = HairMeshHolder.GetComponent<MeshFilter>();
		Transform camTrans = Camera.main.transform;
		float distBurkToHairZ;
		CombineInstance[] combine = new CombineInstance[Hairs];
		Vector2[] hairPositions = new Vector2[Hairs];
		int hairPosX, hairPosY;
		// Hairs must be 30% of screen width apart, compared squared, and each hair gets up to
		// Hairs × 4 rejected draws. With BurkOnScreenSize.y 100 and a half size of 40, y runs from
		// 100 to height - 80.
		float hairDist = Screen.width * 0.3f;
		int figureMaxHeight = ScreenHairSizeY;
		hairDist *= hairDist;
		for(int i = 0; i < combine.Length; i++)
		{
			combine[i].mesh = HairMeshes[Random.Range(0, HairMeshes.Length)];
			bool cont = true;
			int loops = combine.Length * 4;
			do
			{
				cont = true;
				hairPosX = Random.Range(ScreenHairSizeX, Screen.width - ScreenHairSizeX);
				hairPosY = Random.Range((int)Burken.BurkOnScreenSize.y + ScreenHairSizeY - figureMaxHeight, Screen.height - figureMaxHeight - ScreenHairSizeY);
				if (i > 0)
					for (int n = 0; n < i; n++)
					{
						if ((hairPositions[n] - new Vector2(hairPosX, hairPosY)).sqrMagnitude < hairDist)
						{
							cont = false;
							loops--;
							break;
						}
					}
			} while(!cont && loops > 0);
			// When the draws run out, the slot keeps its default values, including a (0,0)
			// position that later hairs are spaced against.
			if (cont)
			{
				hairPositions[i] = new Vector2(hairPosX, hairPosY);
				Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(hairPosX, hairPosY));
				Ray ray = new Ray(worldPos, camTrans.forward);
				GamePlane.Raycast(ray, out distBurkToHairZ);
				worldPos += camTrans.forward * distBurkToHairZ;
				// The holder's transform is borrowed to build each hair's matrix, then reset to
				// the origin below so the combined vertices stay where they were placed.
				HairMeshHolder.transform.position = worldPos;
				HairMeshHolder.transform.rotation = camTrans.rotation;
				combine[i].transform = HairMeshHolder.transform.localToWorldMatrix;
			}
		}
		HairMeshHolder.transform.position = Vector3.zero;
		HairMeshHolder.transform.rotation = Quaternion.identity;
		combinedMeshHolder.mesh = new Mesh();
		combinedMeshHolder.mesh.CombineMeshes(combine);
	}
	
	public void NextWave()
	{
		// wave is 1 after Start, so with Waves 3, clearing waves 1 and 2 plays the foot and
		// clearing wave 3 finishes the scene.
		if (wave == Waves)
		{
			StartCoroutine(FinishScene());
			return;
		}
		wave++;
		FootAnim.Play();
	}
	IEnumerator FinishScene()
	{
		VirtualTouch.inputBusy = true;
		yield return StartCoroutine(burken.AnimateFinishBurk());
		GUI_Controller.SwitchScene("_Feeding", GUI_Controller.TransitionType.Stars);
	}
	
	public void SpawnSomeBugs(Vector3 pos)
	{
		if (BugPrefabs != null)
		{
			// The upper bound is exclusive, so a MaxBugsPerScratch of 3 gives 1 to 3 fleas.
			int bugsToSpawn = Random.Range(1, MaxBugsPerScratch + 1);
			for (int i = 0; i < bugsToSpawn; i++)
			{
				Instantiate(BugPrefabs[Random.Range(0, BugPrefabs.Length)], pos, Quaternion.identity);
				currentBugs++;
			}
		}
	}
	
	public void BugsLaugh()
	{
		if (audio)
		{
			audio.clip = fleaShouts[Random.Range(0, fleaShouts.Length)];
			audio.Play();
		}
	}
	
	public static void BugDone()
	{
		HealDogInstance.currentBugs--;
		if (HealDogInstance.currentBugs == 0)
			HealDogInstance.NextWave();
	}
}
