/*
 * Relays animation events: SpawnBugs passes SpawnBugsPos's position to the owning Heal_Dog,
 * BugsLaugh forwards to it, and Scratch plays the attached audio; each does nothing when its
 * reference is missing.
 */
using UnityEngine;

public class FootAnimEvents : MonoBehaviour
{
    [HideInInspector]
    public Heal_Dog MyOwnerScript;
    public Transform SpawnBugsPos;

    public void SpawnBugs()
    {
        if (MyOwnerScript != null && SpawnBugsPos != null)
        {
            MyOwnerScript.SpawnSomeBugs(SpawnBugsPos.position);
        }
    }

    public void BugsLaugh()
    {
        if (MyOwnerScript != null)
        {
            MyOwnerScript.BugsLaugh();
        }
    }

    public void Scratch()
    {
        if (audio)
        {
            audio.Play();
        }
    }
}
