/*
 * Plays a puzzle from typed commands and checks the printed progress. It then starts again from
 * the save to confirm the three stars were kept.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TypedCommandsSolveThePuzzleAndTheSaveKeepsItForTheNextStart()
    {
        var output = new StringWriter();
        Example.Program.Play(new StringReader("next\nclick 0 -1\nclick 0 -1\nclick -1 -1\nclick 0 -1\nclick 0 -1\nclick 1 -1\nfly\n"), output);
        // The second output line answers "next"; the second-to-last reports 3 moves, the final
        // positions and 3 stars, and the last line begins the command list.
        var lines = output.ToString().TrimEnd().Split('\n');
        Assert.Equal("the Next puzzle button is not shown", lines[1].TrimEnd());
        Assert.Equal("puzzle 1/2, moves 3, player (1,-1,-1), arrow box (0,0,-1), solved, 3 stars", lines[^2].TrimEnd());
        Assert.StartsWith("commands:", lines[^1]);

        EngineHost.Reset();
        // With the engine reset and the in-memory list emptied, empty input still loads the saved
        // 3 stars into both SaveLoad and the current sequence.
        SaveLoad.puzzleInfo = new List<PuzzleInfo>();
        Example.Program.Play(new StringReader(""), TextWriter.Null);
        Assert.Equal(3, SaveLoad.puzzleInfo[0].currentStars);
        Assert.Equal(3, GameManager.instance.currentSequence.puzzleData[0].info.currentStars);
        NoScriptErrors();
    }
}
