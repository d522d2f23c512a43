/*
 * Plays named one-shot clips, loaded from Resources/Sounds, through a single static instance's
 * AudioSource.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundJukebox : MonoBehaviour
{

    public static SoundJukebox i;
    private AudioSource source;

    private static Dictionary<string, AudioClip> audioDictionary;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        i = this;
        // Clips are keyed by asset name; two clips with the same name make Dictionary.Add throw.
        AudioClip[] clips = Resources.LoadAll<AudioClip>("Sounds");
        audioDictionary = new Dictionary<string, AudioClip>();
        foreach (var clip in clips)
        {
            audioDictionary.Add(clip.name, clip);
        }
    }
    private void Start()
    {
        source = GetComponent<AudioSource>();
    }

    private void Update()
    {

    }

    public static void PlaySound(string name, float volume = 0.9f)
    {
        // With no instance yet, the sound is dropped and the "First" scene is loaded instead.
        if (i == null)
        {
            SceneManager.LoadScene("First");
            return;
        }
        // Unknown names are ignored.
        if (!audioDictionary.ContainsKey(name)) return;
        var clip = audioDictionary[name];
        if (clip != null)
        {
            i.source.PlayOneShot(clip, volume);
        }
    }
}
