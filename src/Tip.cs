/*
 * Holds one tip's level, puzzle and ordered messages, with a cursor that GetNextMessage moves
 * forward and ResetTip sets back to the start.
 */
using System.Collections.Generic;

public class Tip
{
    public List<string> messages;
    private int currentMessageIndex;

    public float level { get; private set; }
    public int puzzle { get; private set; }

    public Tip()
    {
        level = puzzle = 0;
        messages = new List<string>();
    }

    public Tip(float levelNumber, int puzzleNumber, List<string> messages)
    {
        level = levelNumber;
        puzzle = puzzleNumber;
        this.messages = messages;
    }

    public string GetNextMessage()
    {
        string message = null;

        // Returns null once every message has been handed out, until ResetTip is called.
        if (currentMessageIndex >= messages.Count)
            return null;

        message = messages[currentMessageIndex];
        currentMessageIndex++;

        return message;
    }

    public string GetCurrentMessage()
    {
        // Gives the message last returned by GetNextMessage; before the first call the index is -1
        // and the access throws.
        return messages[currentMessageIndex - 1];
    }

    public void ResetTip()
    {
        currentMessageIndex = 0;
    }

    /// <summary>
    /// Compares puzzle only; level is ignored, and equal puzzles give 0.
    /// </summary>
    public static int SortPuzzleAscending(Tip t1, Tip t2)
    {
        if (t1.puzzle > t2.puzzle)
            return 1;

        if (t1.puzzle < t2.puzzle)
            return -1;

        return 0;
    }
}
