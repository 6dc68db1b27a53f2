/*
 * Plays background music and sound effects through four AudioSources that last across scenes,
 * choosing clips by name from the lists filled in the inspector. Callers use the static instance,
 * which Start assigns, so it is null until this object's Start has run. The music and sound flags
 * are read once from the saved settings in Start. No method here changes them, and ToggleMusic
 * only starts or stops playback. Every scene load stops the music, so each scene must ask for a
 * track again, while currentMusic keeps the last requested name for StartMusic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour {

    /// <summary>
    /// PlaySound uses these when the caller gives no volume or priority; 128 is the middle of
    /// Unity's 0–256 priority range.
    /// </summary>
    public const float DefaultVolume = 0.3f;
    public const int DefaultPriority = 128;

    public AudioSource sourceMusic;
    public AudioSource sourceSound;
    public AudioSource sourceButton;
    public AudioSource sourceCoin;

    [HideInInspector]
    public bool isSoundEnable;
    [HideInInspector]
    public bool isMusicEnable;

    [HideInInspector]
    public string currentMusic;

    public List<AudioClip> listMusic = new List<AudioClip>();
    public List<AudioClip> listSound = new List<AudioClip>();
    public List<AudioClip> listButton = new List<AudioClip>();

    public static AudioManager instance;

    void Start () {
        instance = this;
        isMusicEnable = UISettingContainer_0.CheckMusic();
        isSoundEnable = UISettingContainer_0.CheckSound();
        DontDestroyOnLoad(this);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy(){
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        StopMusic();
    }

    public void PlayHome() {
        PlayMusic("level");
    }

    public void PlayCity() {
        PlayMusic("city");
    }

    public void ToggleMusic(bool play) {
        if (play) {
            StartMusic();
        } else {
            StopMusic();
        }
    }

    public void StartMusic() {
        // Plays the last requested track only when music is allowed and nothing is playing, so a
        // second call does not restart it.
        if (isMusicEnable && !sourceMusic.isPlaying) {
            PlayMusic(currentMusic);
        }
    }

    public void StopMusic() {
        sourceMusic.Stop();
    }

    public void PlayMusic(string name, float volume = 1.0f) {
        // The name is stored even while music is off, so a later StartMusic can play it once music
        // is allowed.
        currentMusic = name;
        if (isMusicEnable) {
            sourceMusic.volume = volume;
            // Asking again for the clip already loaded only resumes it if it has stopped; a
            // playing track is never rewound, though its volume still changes.
            if (sourceMusic.clip != null && sourceMusic.clip.name.Equals(name)) { 
				if (!sourceMusic.isPlaying) {
                    sourceMusic.Play();
                }
            } else {
                sourceMusic.Stop();
                // If no clip in listMusic has exactly this name, the source stays stopped and
                // silent.
                for (int i = 0; i < listMusic.Count; ++i) {
                    if (listMusic[i].name.Equals(name)) {
                        sourceMusic.clip = listMusic[i];
                        sourceMusic.loop = true;
                        sourceMusic.Play();
                        break;
                    }
                }
            }
        }
    }

    public void PlayButton() {
        if (isSoundEnable) {
            // Press and cancel share sourceButton, so switching between them stops whatever it was
            // playing.
            if (sourceButton.clip != null && sourceButton.clip.name.Equals("button_press")) {
                sourceButton.Play();
            } else {
                sourceButton.Stop();
                for (int i = 0; i < listButton.Count; ++i) {
                    if (listButton[i].name.Equals("button_press")) {
                        sourceButton.clip = listButton[i];
                        sourceButton.Play();
                        break;
                    }
                }
            }
        }
    }

    public void PlayCancel() {
        if (isSoundEnable) {
            if (sourceButton.clip != null && sourceButton.clip.name.Equals("button_cancel")) {
                sourceButton.Play();
            } else {
                sourceButton.Stop();
                for (int i = 0; i < listButton.Count; ++i) {
                    if (listButton[i].name.Equals("button_cancel")) {
                        sourceButton.clip = listButton[i];
                        sourceButton.Play();
                        break;
                    }
                }
            }
        }
    }

    public void PlaySound(string name, float volume = DefaultVolume, int priority = DefaultPriority, bool loop = false) {
        if (isSoundEnable) {
            // Asking again for the current clip restarts it, but it keeps the volume, priority and
            // loop set when it was first loaded and ignores the arguments given now.
            if (sourceSound.clip != null && sourceSound.clip.name.Equals(name)) {
                sourceSound.Play();
            } else {
                sourceSound.Stop();
                for (int i = 0; i < listSound.Count; ++i) {
                    if (listSound[i].name.Equals(name)) {
                        sourceSound.clip = listSound[i];
                        sourceSound.priority = priority;
                        sourceSound.volume = volume;
                        sourceSound.loop = loop;
                        sourceSound.Play();
                        break;
                    }
                }
            }
        }
    }

    public void StopSound() {
        sourceSound.Stop();
    }

    public void PlayCoin() {
        if (isSoundEnable) {
            sourceCoin.Play();
        }
    }
}
