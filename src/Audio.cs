using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Аудио система.
/// </summary>
public class Audio : MonoBehaviour
{
    /// <summary>
    /// Sources started with addToList, keyed by a running index. Each entry is removed once its
    /// clip length has passed, even if the sound was paused.
    /// </summary>
    private static readonly Dictionary<int,AudioSource> AudioSources = new Dictionary<int, AudioSource>();
    
    /// <summary>
    /// Синий звук при умирании фигуры
    /// </summary>
    public AudioClip[] BlueHitSound;

    /// <summary>
    /// Красный звук при умирании фигуры
    /// </summary>
    public AudioClip[] RedHitSound;

    /// <summary>
    /// Зелёный звук при кликании по фигуре
    /// </summary>
    public AudioClip[] GreenHitSound;

    /// <summary>
    /// Звук при клике
    /// </summary>
    public AudioClip ClickSound;

    /// <summary>
    /// Музыка при Game Over
    /// </summary>
    public AudioClip GameOverSound;

    /// <summary>
    /// Next key for AudioSources. It grows by one per listed sound and is never reused.
    /// </summary>
    private static int _index;
    private static Audio _instance;

    /// <summary>
    /// Экземпляр класса Аудио
    /// </summary>
    public static Audio Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Keeps a single Audio across scene loads. A later copy destroys its own object and leaves the
    /// first in place.
    /// </summary>
    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Makes a throwaway source per call. Its level (Common's sound level times volume) and mute
    /// are read from Common once, at start.
    /// Listed sounds are cleaned up by RemoveSound, others by a timed Destroy.
    /// </summary>
    public void PlayAudioClip(AudioClip clip, Vector3 position = default(Vector3), bool addToList = false, float volume = 1f, bool dontDestroy = false)
    {
        GameObject go = new GameObject("One shot audio");
        go.transform.position = position;
        AudioSource audioSource = go.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.volume = Common.SoundLevel * volume;
        if (dontDestroy) DontDestroyOnLoad(go);
        if (!Common.Sound) audioSource.mute = true;
        audioSource.Play();
        if (addToList)
        {
            AudioSources.Add(_index, audioSource);
            // Post-increment hands the coroutine the key just added, so the next call gets a fresh
            // one.
            StartCoroutine(RemoveSound(_index++, go, clip.length));
        }
        else
        {
            Destroy(go, clip.length);
        }
    }

    private IEnumerator RemoveSound(int index, GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        AudioSources.Remove(index);
        Destroy(obj);
    }

    public static void StopSounds()
    {
        // The null filter skips sources whose objects were destroyed while still keyed.
        foreach (var audioSource in AudioSources.Values.Where((AudioSource audioSource) => audioSource != null))
        {
            audioSource.mute = true;
        }
    }

    public static void PauseSounds()
    {
        foreach (var audioSource in AudioSources.Values.Where((AudioSource audioSource) => audioSource != null))
        {
            audioSource.Pause();
        }
    }

    public static void PlaySounds()
    {
        foreach (var audioSource in AudioSources.Values.Where((AudioSource audioSource) => audioSource != null))
        {
            // Resumes only when sound is enabled; see PlayIfNeed.
            audioSource.PlayIfNeed(true);
        }
    }

    public static void SetSoundsVolume(float value)
    {
        foreach (var audioSource in AudioSources.Values.Where((AudioSource audioSource) => audioSource != null))
        {
            audioSource.volume = value;
        }
    }

    public static void Click(bool dontDestroy = false)
    {
        if (Instance != null && Instance.ClickSound != null)
        {
            Instance.PlayAudioClip(Instance.ClickSound, Vector3.zero, false, dontDestroy: dontDestroy);
        }
    }
}
