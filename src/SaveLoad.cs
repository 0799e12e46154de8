/*
 * Keeps the puzzle list and player settings in static fields and persists each to its own file
 * under Application.persistentDataPath with BinaryFormatter. InitSaveFile tries Load; when no
 * readable puzzle file exists, it builds the default 105-entry list and saves it without
 * overwriting stored player settings. ResetSaveData rebuilds the same list, saves both files and
 * resets the unlocked-dimension flags on GameManager.instance.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using UnityEngine;

public static class SaveLoad
{
    //Storage of all puzzles
    public static List<PuzzleInfo> puzzleInfo = new List<PuzzleInfo>();
    public static PlayerData playerData = new PlayerData();

    public static void InitSaveFile()
    {
        // Load replaces puzzleInfo only on success, so the defaults below are appended to whatever
        // list is already in memory.
        bool fileExists = Load();
        if (!fileExists)
        {
            puzzleInfo.Capacity = 105;
            // 3 sizes (3 to 5) × 6 indices × 5 dPad values give 90 entries.
            for (int size = 0; size < 3; size++)
            {
                for (int index = 0; index < 6; index++)
                {
                    for (int dPad = 0; dPad < 5; dPad++)
                    {
                        puzzleInfo.Add(new PuzzleInfo(size + 3, index + 1, dPad));
                    }
                }
            }

            for (int c = 0; c < 15; c++)
            {
                // Fifteen more entries take size 30, 40 or 50 from c / 5 and dPad from c % 5; c 7
                // gives size 40, index 7, dPad 2.
                puzzleInfo.Add(new PuzzleInfo(((c / 5) + 3) * 10, 7, c % 5));
            }

            // false leaves an existing player file untouched, though the file is still created
            // when absent.
            Save(false);
        }
    }

    //Save puzzle info
    public static void Save(bool savePlayerData = true)
    {
        puzzleInfo.Sort(PuzzleInfo.SortPuzzleInfoAscending); //Save in ascending order just in case a save file gets corrupted
        string path = Application.persistentDataPath + "/puzzler.tss";
        BinaryFormatter formatter = new BinaryFormatter();

        // A new file is created; otherwise Truncate empties the existing one, so a shorter list
        // leaves no stale bytes after it.
        if (!File.Exists(path))
        {
            using FileStream file = File.Create(path);
            formatter.Serialize(file, puzzleInfo);
        }
        else
        {
            using FileStream file = File.Open(path, FileMode.Truncate);
            formatter.Serialize(file, puzzleInfo);
        }

        string playerPath = Application.persistentDataPath + "/playerr.tss";
        if (!File.Exists(playerPath))
        {
            Debug.Log("No Player data");
            using FileStream file = File.Create(playerPath);
            formatter.Serialize(file, playerData);
        }
        else
        {
            if (savePlayerData)
            {
                using FileStream file = File.Open(playerPath, FileMode.Truncate);
                formatter.Serialize(file, playerData);
            }
        }

    }

    //Load save file, returns false if it doesn't exist
    public static bool Load()
    {
        string path = Application.persistentDataPath + "/puzzler.tss";
        BinaryFormatter formatter = new BinaryFormatter();

        if (File.Exists(path))
        {
            using FileStream file = File.Open(path, FileMode.Open);
            // When deserialization fails, puzzleInfo keeps its previous contents.
            try
            {
                puzzleInfo = (List<PuzzleInfo>)formatter.Deserialize(file);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // A corrupt or truncated file counts as none.
                return false;
            }
            return true;
        }
        return false;
    }

    public static bool LoadPlayerData()
    {
        string path = Application.persistentDataPath + "/playerr.tss";
        BinaryFormatter formatter = new BinaryFormatter();

        if (File.Exists(path))
        {
            using FileStream file = File.Open(path, FileMode.Open);
            // On failure playerData keeps its current value, which at startup is the PlayerData()
            // defaults.
            try
            {
                playerData = (PlayerData)formatter.Deserialize(file);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // A corrupt or truncated file counts as none.
                return false;
            }
            Debug.Log(playerData.sfxVolume);
            return true;
        }
        return false;
    }

    public static void ResetSaveData()
    {
        Debug.Log("Resetting data: Should only happen on button press");
        // Clearing first makes the rebuilt list hold exactly the default entries, in the same
        // order InitSaveFile creates them.
        puzzleInfo.Clear();
        puzzleInfo.Capacity = 90; //Hard coded capacity
        for (int size = 0; size < 3; size++)
        {
            for (int index = 0; index < 6; index++)
            {
                for (int dPad = 0; dPad < 5; dPad++)
                {
                    puzzleInfo.Add(new PuzzleInfo(size + 3, index + 1, dPad));
                }
            }
        }

        for (int c = 0; c < 15; c++)
        {
            puzzleInfo.Add(new PuzzleInfo(((c / 5) + 3) * 10, 7, c % 5));
        }

        puzzleInfo.TrimExcess();
        // Unlike InitSaveFile, this saves player data too and overwrites the player file.
        Save();

        // Only the first two of the four flags start unlocked.
        GameManager.instance.unlockedDimensions = new bool[] { true, true, false, false };
    }
}
