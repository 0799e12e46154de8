/// <summary>
/// Holds the tutorial flags and volume settings that SaveLoad writes with BinaryFormatter, which
/// the Serializable attribute allows.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public bool firstTut; //First tutorial
    public bool mainTut;
    public bool resetTut;
    public float musicVolume;
    public float sfxVolume;

    public bool firstLoad = true;

    public PlayerData(bool load, bool first, bool main, bool reset, float musVol, float sfxVol)
    {
        firstLoad = load;
        firstTut = first;
        mainTut = main;
        resetTut = reset;
        musicVolume = musVol;
        sfxVolume = sfxVol;
    }

    /// <summary>
    /// Defaults: tutorial flags stay false, firstLoad is true and both volumes are 0.8.
    /// </summary>
    public PlayerData()
    {
        firstLoad = true;
        musicVolume = 0.8f;
        sfxVolume = 0.8f;
    }
}
