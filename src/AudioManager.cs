using UnityEngine;

/// <summary>
/// Scene singleton that plays clips on its AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioClip UiBtnAudio; // 按键声音
    public AudioClip collisionAudioEffect; // 弹射声音

    void Awake()
    {
        Instance = this;
    }

    public void PlayAudioSound(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
