/*
 * Turns a tip text file into a sorted list of Tip objects by scanning it line by line. Awake swaps
 * in the touch or keyboard text when a selector is assigned, then ProcessMessageFile passes each
 * block that opens with a "tip" line to StoreTip. StoreTip reads fields until the block's closing
 * line and returns the index just past it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HelpTipManager : MonoBehaviour
{
    public List<Tip> tips;
    public TextAsset helpText;

    public GetCorrectTipScript scriptSelector;

    private void Awake()
    {
        tips = new List<Tip>();

        if(scriptSelector)
            helpText = scriptSelector.GetTipScript();
        
        ProcessMessageFile();
    }

    public void ProcessMessageFile()
    {
        string[] fileText = helpText.text.Split('\n');
        int index  = 0;

        // The file must contain a line that is exactly } once trailing whitespace is removed;
        // without one the scan runs past the array end.
        while (!fileText[index].TrimEnd().Equals("}"))
        {
            if (fileText[index].TrimStart().StartsWith("\"tip\""))
            {
                index++;
                index = StoreTip(index, fileText);
            }
            else
                index++;
        }

        //Sorts tips into ascending puzzle order
        tips.Sort(Tip.SortPuzzleAscending);
    }

    int StoreTip(int startIndex, string[] text)
    {
        int firstIndex, lastIndex;

        float level = -1;
        int puzzle = -1;
        List<string> message = new List<string>();

        // A block ends only on a line that is a tab followed by },, so a block indented with
        // spaces is never closed.
        while (!text[startIndex].TrimEnd().Equals("\t},"))
        {
            if (text[startIndex].Trim().StartsWith("\"Level\""))
            {
                firstIndex = text[startIndex].LastIndexOf(':') + 1;
                lastIndex = text[startIndex].IndexOf(',');

                // The value is the text between the last colon and the first comma, so "Level":
                // 1.5, yields " 1.5"; a missing field stays -1.
                string num = text[startIndex].Substring(firstIndex, lastIndex - firstIndex);

                level = (float)Convert.ToDecimal(num, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (text[startIndex].Trim().StartsWith("\"Puzzle\""))
            {
                firstIndex = text[startIndex].LastIndexOf(':') + 1;
                lastIndex = text[startIndex].IndexOf(',');

                string num = text[startIndex].Substring(firstIndex, lastIndex - firstIndex);

                puzzle = Convert.ToInt16(num);
            }

            else if (text[startIndex].Trim().StartsWith("\"Message\""))
            {
                startIndex++;

                while (text[startIndex].TrimStart().StartsWith("\"Text\""))
                {
                    firstIndex = text[startIndex].LastIndexOf(':') + 1;
                    lastIndex = text[startIndex].LastIndexOf(',');

                    // Between the last colon and the last comma, so a Text line keeps the value's
                    // quotes and leading space.
                    string line = text[startIndex].Substring(firstIndex, lastIndex - firstIndex);

                    message.Add(line);
                    startIndex++;
                }
            }

            startIndex++;
        }

        tips.Add(new Tip(level, puzzle, message));
        return startIndex + 1;
    }
}
