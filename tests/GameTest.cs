/*
 * Gives each test a fresh world. The constructor resets the engine host, sends persistent data and
 * debug output to a new temp folder and log, seeds Random with 7, clears the static save and move
 * state, and registers the boot scene. Dispose deletes the folder. Parallel runs are turned off
 * because this state is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine, save folder and game state for every test.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A GUID suffix gives each test instance its own save folder.
    /// </summary>
    protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        EngineHost.Reset();
        Directory.CreateDirectory(saveDir);
        Application.persistentDataPath = saveDir;
        Debug.Output = log;
        UnityEngine.Random.InitState(7);
        // These statics outlive a test, so each one is reset here.
        SaveLoad.puzzleInfo = new List<PuzzleInfo>();
        SaveLoad.playerData = new PlayerData();
        LevelManager.moveCount = 0;
        EngineHost.RegisterScene(Example.Scenes.Boot, Example.Scenes.BuildBoot);
    }

    /// <summary>Starts the game from its boot scene.</summary>
    protected void Boot() => EngineHost.Start(Example.Scenes.Boot);

    protected static void NoScriptErrors() => Assert.Empty(EngineHost.Exceptions);

    public void Dispose()
    {
        // A failed delete of the temp folder is ignored so that it does not fail the test.
        try { Directory.Delete(saveDir, true); } catch (IOException) { }
    }
}
