/*
 * Publishes the Inspector-assigned clip arrays, the default clip and the music source as statics
 * in Awake, so any class can pick sounds without a reference, and starts the first music track
 * there. Each physics step ties the music pitch to GameManager.animSpeed. A loop that runs once a
 * second sets the music volume from the stored MusicVolume setting.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

    /// <summary>
    /// Each public array is handed to its static twin in Awake and then replaced by an empty one.
    /// </summary>
    public AudioClip[] playerSoundsPublic = new AudioClip[0], playerFootstepsPublic = new AudioClip[0], smilesSoundsPublic = new AudioClip[0], shroomzSoundsPublic = new AudioClip[0], playerDeathSoundsPublic = new AudioClip[0], enemySoundsPublic = new AudioClip[0], musicClipsPublic = new AudioClip[0];
    public static AudioClip[] playerSounds = new AudioClip[0], playerFootsteps = new AudioClip[0], smilesSounds = new AudioClip[0], shroomzSounds = new AudioClip[0], playerDeathSounds = new AudioClip[0], enemySounds = new AudioClip[0], musicClips = new AudioClip[0];

    public AudioClip defaultClipPublic;
    public static AudioClip defaultClip;

    public AudioSource musicAudioSource;
    public static AudioSource musicAudioSourceStatic;

    void Awake () {
        playerSounds = playerSoundsPublic;
        playerSoundsPublic = new AudioClip[0];
        playerFootsteps = playerFootstepsPublic;
        playerFootstepsPublic = new AudioClip[0];
        smilesSounds = smilesSoundsPublic;
        smilesSoundsPublic = new AudioClip[0];
        shroomzSounds = shroomzSoundsPublic;
        shroomzSoundsPublic = new AudioClip[0];
        playerDeathSounds = playerDeathSoundsPublic;
        playerDeathSoundsPublic = new AudioClip[0];
        enemySounds = enemySoundsPublic;
        enemySoundsPublic = new AudioClip[0];
        musicClips = musicClipsPublic;
        musicClipsPublic = new AudioClip[0];
        defaultClip = defaultClipPublic;
        musicAudioSourceStatic = musicAudioSource;
        // The static source is assigned just above, so PlayMusic can already use it in Awake.
        PlayMusic(0);
    }
    void Start()
    {
        StartCoroutine(CustomLoop());
    }
    void FixedUpdate()
    {
        // Pitch rises slowly with game speed, as speed to the power 0.4 plus 0.3; e.g. speed 1
        // gives 1.3 and speed 2 gives about 1.62.
        if (musicAudioSource != null) musicAudioSource.pitch = Mathf.Pow(GameManager.animSpeed, 0.4f) +0.3f;
    }
    public static AudioClip GetRandomAudioClipFromArray(AudioClip[] arrClips)
    {
        // An empty array falls back to defaultClip.
        if(arrClips.Length == 0) return defaultClip;
        // Integer Random.Range excludes its upper bound, so the index stays within the array.
        return arrClips[Random.Range(0, arrClips.Length)];
    }
    public static void PlayMusic(int numb)
    {
        // A number out of range, or no source, does nothing. A null clip entry restarts whatever
        // clip is already set.
        if (musicAudioSourceStatic != null && musicClips.Length > numb) {

            musicAudioSourceStatic.Stop();
            if (musicClips[numb] != null) musicAudioSourceStatic.clip = musicClips[numb];
            musicAudioSourceStatic.Play();

        }
    }
    public static void PauseMusic()
    {
        // Works as a toggle: pauses when playing, plays otherwise.
        if (musicAudioSourceStatic.isPlaying)
        {
            musicAudioSourceStatic.Pause();
        }
        else
        {
            musicAudioSourceStatic.Play();
        }
    }
    IEnumerator CustomLoop()
    {
        while (true)
        {
            // A stored 10 maps to volume 0.321, and 5 maps to about 0.16.
            musicAudioSourceStatic.volume = GameData.GetValFromData("MusicVolume") / 10f * 0.321f;
            yield return new WaitForSeconds(1f);
        }
    }
}
