/*
 * Keeps a single music manager alive across scene loads, exposing a static mute toggle for its
 * music source and a global volume that Music components read. While enabled, it also adds 5 to
 * ImpactEffects.NumAllowedSounds each second, capped at 10.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour
{
    public AudioSource musicSource;
    public static MusicManager musicManager;
    public static float MusicVolume = 1f;

    void Awake()
    {
        musicManager = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnEnable()
    {
        musicManager = this;
    }

    void Start()
    {
        StartCoroutine(AllowMoreImpactEffects());
    }

    public static bool MusicOn
    {
        get
        {
            // The musicManager instance must exist before MusicOn is used.
            return (musicManager.musicSource.mute == false);
        }
        set
        {
            musicManager.musicSource.mute = !value;
        }
    }

    IEnumerator AllowMoreImpactEffects()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(1f);

            ImpactEffects.NumAllowedSounds += 5;
            if (ImpactEffects.NumAllowedSounds > 10)
                ImpactEffects.NumAllowedSounds = 10;
        }
    }
}
