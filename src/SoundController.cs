/*
 * Mutes the attached AudioSource at start when the Sound preference is 0, and keeps its editor
 * volume otherwise. The preference is read once, so later toggles don't affect it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class SoundController : MonoBehaviour {

    AudioSource audioSource;

    float volume;

	void Start () {
        audioSource = GetComponent<AudioSource>();
        volume = audioSource.volume;
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            audioSource.volume = volume;
        }else
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            audioSource.volume = 0;
        }

    }
}
