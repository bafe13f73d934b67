/*
 * Stores a power and radius; Start saves the starting power so ResetPower can restore it.
 */
using UnityEngine;

public class JunkBetweenTeeth : MonoBehaviour {
  
  private float savedPower;
  public float POWERRR = 5;
	public float radius = 2;
  // Use this for initialization
  void Start () {

    savedPower = POWERRR;
  }
  
  public void ResetPower() {
    POWERRR = savedPower;
  }
}
