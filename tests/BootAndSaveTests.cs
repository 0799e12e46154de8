/*
 * Checks start-up and saving through the static SaveLoad store and the GameManager singleton, each
 * test starting the game with the inherited Boot helper and stepping frames with
 * EngineHost.Frames. The first test starts from a four-byte save file and expects both save files
 * to be written, 105 puzzle entries and default player data. It then reloads the boot scene and
 * expects the same manager and exactly one GameManager and one SoundManager object. The other two
 * tests write or reset progress and expect it back after Boot or Load.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootAndSaveTests : GameTest
{
    [Fact]
    public void FirstStartCreatesTheSaveAndAReloadedManagerDestroysItself()
    {
        // A save file cut short counts as none.
        File.WriteAllBytes(Path.Combine(saveDir, "puzzler.tss"), new byte[] { 0, 1, 0, 0 });
        Boot();
        EngineHost.Frames(2);

        Assert.True(File.Exists(Path.Combine(saveDir, "puzzler.tss")));
        Assert.True(File.Exists(Path.Combine(saveDir, "playerr.tss")));
        Assert.Equal(105, SaveLoad.puzzleInfo.Count);
        Assert.True(SaveLoad.playerData.firstLoad);
        Assert.Equal(.8f, SaveLoad.playerData.musicVolume);
        Assert.Equal(new[] { true, false, false, false }, GameManager.instance.unlockedDimensions);

        var first = GameManager.instance;
        SceneManager.LoadScene(Example.Scenes.Boot);
        EngineHost.Frames(2);
        Assert.Same(first, GameManager.instance);
        // Single with a predicate fails on zero or on two matches, so a manager that survived the
        // reload without destroying its new copy fails here.
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "GameManager");
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "SoundManager");
        NoScriptErrors();
    }

    [Fact]
    public void SavedTutorialFlagsUnlockTheSecondDimensionAtTheNextStart()
    {
        SaveLoad.InitSaveFile();
        SaveLoad.playerData = new PlayerData(false, true, true, true, .3f, .2f);
        SaveLoad.puzzleInfo[4].currentStars = 2;
        SaveLoad.Save();
        // Wiping the in-memory copies means every value asserted below must have been read back
        // from disk by Boot.
        SaveLoad.playerData = new PlayerData();
        SaveLoad.puzzleInfo = new System.Collections.Generic.List<PuzzleInfo>();

        Boot();

        Assert.True(GameManager.instance.hasCompletedResetTut);
        Assert.True(GameManager.instance.unlockedDimensions[1]);
        Assert.Equal(.3f, SaveLoad.playerData.musicVolume);
        Assert.Equal(2, SaveLoad.puzzleInfo[4].currentStars);
    }

    [Fact]
    public void ResetSaveDataClearsProgressAndRelocksTheHigherDimensions()
    {
        Boot();
        SaveLoad.puzzleInfo[0].currentStars = 3;
        GameManager.instance.unlockedDimensions = new[] { true, true, true, true };

        SaveLoad.ResetSaveData();
        // With the list emptied first, the 105 entries checked below can only come from Load.
        SaveLoad.puzzleInfo.Clear();
        SaveLoad.Load();

        Assert.Equal(105, SaveLoad.puzzleInfo.Count);
        Assert.All(SaveLoad.puzzleInfo, p => Assert.Equal(0, p.currentStars));
        // Index 1 is expected to stay unlocked after the reset, so only the third and fourth
        // dimensions go back to locked.
        Assert.Equal(new[] { true, true, false, false }, GameManager.instance.unlockedDimensions);
    }
}
