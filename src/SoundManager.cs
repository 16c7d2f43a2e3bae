/*
 * Plays click sounds through one AudioSource. The source component registers itself with the
 * static SoundManager on Awake, and PlayClick does nothing without it or when sound is turned off
 * in the settings.
 */
using UnityEngine;

public class SoundManagerSource : MonoBehaviour
{
    public AudioClip[] clickSounds;

    [HideInInspector] public AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        SoundManager.player = this;
    }
}

public static class SoundManager
{
    public static SoundManagerSource player;

    public static void PlayClick(int soundId)
    {
        if (player == null || (Settings.active != null && !Settings.active.soundActive))
        {
            return;
        }

        // soundId is an index into clickSounds.
        player.source.clip = player.clickSounds[soundId];
        player.source.Play();
    }
}
