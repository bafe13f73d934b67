/*
 * Plays ClipToPlay on this object's AudioSource, doing nothing when there is none.
 */
using UnityEngine;

public class PlaySoundAnimEvent : MonoBehaviour
{
    public AudioClip ClipToPlay;

    public void PlayAudioClip()
    {
        if (audio != null)
        {
            audio.clip = ClipToPlay;
            audio.Play();
        }
    }
}
