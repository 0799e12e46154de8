/*
 * Ties a UI Slider to either music or effects volume, chosen by effectsVolume, and converts
 * between slider steps and volume on a scale of maxMusicVolume / 5. Awake, on a first load, copies
 * SoundManager's current volume into the player settings; Start positions the slider from the
 * stored value; SetVolume pushes the slider's value to SoundManager and playerData and saves.
 */
using UnityEngine;
using UnityEngine.UI;


public class VolumeController : MonoBehaviour
{

    private Slider m_Slider;   
    public bool effectsVolume;


    void Awake()
    {

        m_Slider = GetComponent<Slider>();
        if (!SaveLoad.playerData.firstLoad)
        {

        }
        else
        {
            if (effectsVolume)
            {
                SaveLoad.playerData.sfxVolume = SoundManager.instance.userSFXVolume;
            }
            else
            {
                SaveLoad.playerData.musicVolume = SoundManager.instance.userMusicVolume;
            }
        }
    }
    void Start()
    {

        if (!effectsVolume)
        {
            float volume = SaveLoad.playerData.firstLoad ? SoundManager.instance.userMusicVolume : SaveLoad.playerData.musicVolume;
            SoundManager.instance.userMusicVolume = GetVolume(m_Slider.value);
            m_Slider.value = GetSliderValue(volume);
        }
        else
        {
            float volume = SaveLoad.playerData.firstLoad ? SoundManager.instance.userSFXVolume : SaveLoad.playerData.sfxVolume;
            SoundManager.instance.efxSource.volume = GetVolume(m_Slider.value);
            m_Slider.value = GetSliderValue(volume);

        }

    }

    public float GetVolume(float i)
    {
        // Slider value 2 with maxMusicVolume 1 gives 0.4; effects use the same music maximum.
        return ((i / 5) * SoundManager.instance.maxMusicVolume);
    }

    public int GetSliderValue(float volume)
    {
        // Inverse of GetVolume, rounded to a whole step: 0.45 with maximum 1 gives 2.25, which
        // rounds to 2.
        return Mathf.RoundToInt((5 * volume) / SoundManager.instance.maxMusicVolume);
    }



    public void SetVolume()
    {
        if (!effectsVolume)
        {
            float i = GetVolume(m_Slider.value);
            SoundManager.instance.userMusicVolume = i;
            SoundManager.instance.musicSource.volume = i;
            SoundManager.instance.currentMusicVolume = i;
            SaveLoad.playerData.musicVolume = i;

        }
        else
        {
            float i = GetVolume(m_Slider.value);
            SoundManager.instance.userSFXVolume = i;
            SoundManager.instance.efxSource.volume = i;
            SaveLoad.playerData.sfxVolume = i;
        }

        // Every change rewrites both save files, including the puzzle list.
        SaveLoad.Save();
    }
}
