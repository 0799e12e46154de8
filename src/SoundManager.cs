/*
 * Keeps one sound player that persists across scenes, plays effects on a primary or secondary
 * source, and fades music. Start silences the music and loads saved volumes. Each fade moves the
 * volume from currentMusicVolume toward zero or userMusicVolume and records where it ended, so the
 * next fade starts from there. FadeMusic picks the direction from the sign of its argument.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour {

    public AudioSource efxSource;                   //Drag a reference to the audio source which will play the sound effects.
    public AudioSource efxSecSource;
    public AudioSource musicSource;                 //Drag a reference to the audio source which will play the music.
    
    public AudioClip containerRotate;
    public AudioClip selectBox;
    public AudioClip moveBox;
    public AudioClip toggleBlockSuccess;
    public AudioClip toggleBlockFail;
    public AudioClip puzzleCompletedSound;
    public AudioClip starAwarded;
    public AudioClip activationSound;
    public AudioClip openQuitPanel;
    public AudioClip closeQuitPanel;
    public AudioClip menuMusic;
    public AudioClip winSound;

    public float lowPitchRange = 0.95f;             //The lowest a sound effect will be randomly pitched.
    public float highPitchRange = 1.05f;            //The highest a sound effect will be randomly pitched.

    public float userSFXVolume = .4f;
    public float userMusicVolume = .4f;
    public float currentMusicVolume = 1f;
    public float maxMusicVolume = .4f;

	/// <summary>
	/// Set by the first instance to wake; later instances destroy their own game objects.
	/// </summary>
	public static SoundManager instance = null;

	void Awake() {
		if (instance == null) {
			instance = this;
		}
		else if(instance != this) {
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

    void Start() {
        // Records the clip assigned to musicSource in the inspector as the menu music.
        menuMusic = musicSource.clip;
        // Music starts silent and only becomes audible through a fade-in.
        musicSource.volume = 0f;
        currentMusicVolume = 0f;
        InitFromSave();
    }

    public void InitFromSave(){
        // On first load the inspector defaults are kept; otherwise the saved volumes replace them.
        userMusicVolume = (SaveLoad.playerData.firstLoad) ? userMusicVolume : SaveLoad.playerData.musicVolume;
        userSFXVolume = (SaveLoad.playerData.firstLoad) ? userSFXVolume : SaveLoad.playerData.sfxVolume;
    }

    public void PlaySingle(AudioClip clip, float pitch = 1f){
        // The star sound is suppressed when the active scene's build index is 1.
        if ((clip == starAwarded)){
            if (SceneManager.GetActiveScene().buildIndex == 1) {
                return;
            }
        }

        // When the primary source is busy, the clip goes to the secondary source at the primary's
        // volume, so two effects can overlap without cutting one off.
        if (efxSource.isPlaying){
            efxSecSource.clip = clip;
            efxSecSource.volume = efxSource.volume;
            efxSecSource.pitch = pitch;
            efxSecSource.Play();
        } else {
            efxSource.clip = clip;
            efxSource.pitch = pitch;
            efxSource.Play();
        }
    }

    public void PlaySong(AudioClip clip) {
        musicSource.clip = clip;
        musicSource.Play();
    }

    public void RandomizeSfx(params AudioClip[] clips){
        // The int overload of Random.Range excludes its upper bound, so the index stays within
        // clips; the float overload includes both ends.
        int randomIndex = UnityEngine.Random.Range(0, clips.Length);
        float randomPitch = UnityEngine.Random.Range(lowPitchRange, highPitchRange);

        efxSource.pitch = randomPitch;
        efxSource.clip = clips[randomIndex];
        efxSource.Play();
    }


    public IEnumerator FadeOutMusic(float duration){
        float t = 0f;
        
        // Duration is in seconds; t reaches 1 after about that many seconds of frames.
        float rate = 1f / duration;

        while (t < 1f){
            musicSource.volume = Easing.InterpolateFloat(currentMusicVolume, 0f, t, EasingType.Quadratic, Easing.EaseOut);
            t += rate * Time.deltaTime;
            yield return null;
        }
        // Snaps to silence and records it, so a following fade-in starts from zero.
        musicSource.volume = 0f;
        currentMusicVolume = 0f;
        yield return null;
    }

    public IEnumerator FadeInMusic(float duration) {
        float t = 0f;
        
        float rate = 1f / duration;

        while (t < 1f) {
            musicSource.volume = Easing.InterpolateFloat(currentMusicVolume, userMusicVolume, t, EasingType.Quadratic, Easing.EaseIn);
            t += rate * Time.deltaTime;
            yield return null;
        }
        // Snaps to the user's volume, since the loop ends just below t = 1.
        musicSource.volume = userMusicVolume;
        currentMusicVolume = userMusicVolume;
        yield return null;
    }

    public void FadeMusic(float duration){
        // A positive duration fades in over that many seconds; any other value fades out over its
        // absolute value, so -2 fades out over 2 seconds.
        if (duration > 0) {
            StartCoroutine(FadeInMusic(duration));
        } else {
            StartCoroutine(FadeOutMusic(Mathf.Abs(duration)));
        }
    }

}
