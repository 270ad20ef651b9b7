using UnityEngine;

/// <summary>
/// Plays the game's sound effects through this object's AudioSource, only while the player has
/// sound on.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;
    private AudioSource _audioSource;

    void Awake()
    {
        _instance = this;
        _audioSource = GetComponent<AudioSource>();
    }

    public static void PlaySound(AudioClip clip)
    {
        PlaySound(clip, 1f);
    }

    public static void PlaySound(AudioClip clip, float volume)
    {
        if (!PlayerInfo.Instance.isEffect)
        {
            return;
        }
        _instance._audioSource.PlayOneShot(clip, volume);
    }
}
