/*
 * Keeps one set of audio clips and two audio sources across scene loads and starts the title music
 * on Start. Later copies destroy their own GameObject in Awake. Other scripts play effects through
 * soundSource and music through musicSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    static SoundManager instance;
    public AudioClip coin;
    public AudioClip hit;
    public AudioClip deathblast;
    public AudioClip freezed;
    public AudioClip shielded;
    public AudioClip shieldoff;
    public AudioClip blocked;
    public AudioClip cow;
    public AudioClip gameOverMusic;
    public AudioClip titleMusic;
    public AudioClip menuMusic;
    public AudioClip gameMusic;

    public AudioSource soundSource;
    public AudioSource musicSource;

    public static SoundManager Instance
    {
        get
        {
            return instance;
        }
    }


    void Awake()
    {
        // The first instance wins and is the one that survives scene loads.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Debug.Log("audio init");
        musicSource.clip = titleMusic;
        musicSource.Play();

    }

    /// <summary>
    /// Waits delay seconds and plays at volume 0.2.
    /// </summary>
    public IEnumerator PlayOneShotWithDelay(AudioClip clip, float delay, AudioSource source)
    {
        // The caller runs this with StartCoroutine, and the clip plays on the given source, which
        // need not be soundSource.
        yield return new WaitForSeconds(delay);
        Debug.Log("delay passed!");
        source.PlayOneShot(clip, 0.2f);
    }
}
