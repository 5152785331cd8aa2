using UnityEngine;

/// <summary>
/// Applies the Sound setting once at start: muted if 0, otherwise the inspector volume is kept.
/// </summary>
[RequireComponent(typeof(AudioSource))]

public class SoundController : MonoBehaviour {

    AudioSource A;

    float volume;

	void Start () {
        A = GetComponent<AudioSource>();
        volume = A.volume;
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            A.volume = volume;
        }else
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            A.volume = 0;
        }

    }
}
