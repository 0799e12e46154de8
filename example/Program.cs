/*
 * Plays the game headless from typed commands. Main sets the save folder and log file, then Play
 * starts the boot scene, loads one sequence and reads input lines. Run turns each known command
 * into simulated input or a button click, then frames run and Play prints either the notice Run
 * left in s_Notice or a Status line. Unknown or malformed commands print the command list and run
 * no frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: does the engine's part for the game's scripts. It loads the boot scene, then the
    /// sequence "dimension 3, sequence 1" as a sequence button does, and plays it from typed commands.
    /// </summary>
    public static class Program
    {
        const string Commands = "commands: up, down, left, right, click X Y (front-face cell, X and Y from -1 to 1), undo, reset, checkpoint, back, next, wait N";

        public static int Main(string[] args)
        {
            // The first argument, if given, is the save folder; otherwise a "save" folder under
            // the working directory is used, made absolute.
            Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
            Directory.CreateDirectory(Application.persistentDataPath);
            Debug.Output = new StreamWriter(Path.Combine(Application.persistentDataPath, "log.txt")) { AutoFlush = true };
            Play(Console.In, Console.Out);
            return 0;
        }

        public static void Play(TextReader input, TextWriter output)
        {
            EngineHost.RegisterScene(Scenes.Boot, Scenes.BuildBoot);
            EngineHost.RegisterScene(Scenes.DimensionThree, Scenes.BuildLevel);
            EngineHost.Start(Scenes.Boot);
            EngineHost.Frame();

            var sequence = new Sequence();
            sequence.AssignPuzzleInfo(Scenes.ExampleSequence, SaveLoad.puzzleInfo);
            GameManager.instance.LoadSequenceIntoScene(sequence);
            // Two frames run before the first report; Status says "no level loaded" while no
            // LevelManager object can be found.
            EngineHost.Frames(2);
            output.WriteLine(Status());

            string line;
            while ((line = input.ReadLine()) != null)
            {
                var words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (!Run(words))
                {
                    output.WriteLine(Commands);
                    continue;
                }
                // A notice from Button replaces the status for this command only and is then
                // cleared.
                output.WriteLine(s_Notice ?? Status());
                s_Notice = null;
            }
        }

        static string s_Notice;

        /// <summary>Clicks a shown button; one that is not shown cannot be pressed, and the game stays as it is.</summary>
        static void Button(string name)
        {
            var button = GameObject.Find(name);
            if (button != null) EngineHost.Click(button);
            else s_Notice = $"the {name} button is not shown";
        }

        static bool Run(string[] words)
        {
            // Commands other than wait advance 90 frames; "wait N" runs N frames, and "wait 0"
            // runs none.
            int frames = 90;
            switch (words[0])
            {
                case "up": case "down": case "left": case "right":
                    // The input name is the word with a capital first letter, so "left" becomes
                    // "Left".
                    Input.PressButton(char.ToUpper(words[0][0]) + words[0].Substring(1));
                    break;
                // A click with missing or non-numeric coordinates falls through to default and
                // prints the command list.
                case "click" when words.Length == 3 && int.TryParse(words[1], out int x) && int.TryParse(words[2], out int y):
                    var cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
                    // z = -1.5 is the front face of the 3-unit cube, just before the cells at z =
                    // -1; with the camera at (0,0,-10) and unrotated, "click 0 0" lands at the
                    // screen centre.
                    Input.ClickMouse(cam.WorldToScreenPoint(new Vector3(x, y, -1.5f)));
                    break;
                case "undo": Button("Undo"); break;
                case "reset": Button("Reset"); break;
                case "checkpoint": Button("Checkpoint"); break;
                case "back": Button("Back to checkpoint"); break;
                case "next": Button("Next puzzle"); break;
                case "wait" when words.Length == 2 && int.TryParse(words[1], out int n) && n >= 0:
                    frames = n;
                    break;
                default:
                    return false;
            }
            // A button that was not found leaves the game as it was: no frames run.
            if (s_Notice == null) EngineHost.Frames(frames);
            return true;
        }

        static string Cell(Transform t)
        {
            var p = t.position;
            // Rounds to whole cells, so a position of (0.98, -1.02, -1) prints as (1,-1,-1).
            return $"({Mathf.RoundToInt(p.x)},{Mathf.RoundToInt(p.y)},{Mathf.RoundToInt(p.z)})";
        }

        /// <summary>One line: the puzzle, the moves, the cells of the player and the boxes, and the result.</summary>
        public static string Status()
        {
            var level = GameObject.Find("LevelManager")?.GetComponent<LevelManager>();
            if (level == null) return "no level loaded";
            // IndexOf is zero-based and the report adds one, so the first of two puzzles reads
            // 1/2.
            int index = level.containerList.IndexOf(level.currentContainer);
            var pieces = level.currentContainer.GetComponentsInChildren<BoxMover>()
                .Select(b => b.name.ToLowerInvariant() + " " + Cell(b.transform));
            string result = level.hud.winScreen.activeSelf ? "solved, " + level.hud.stars.Count(s => s.activeSelf) + " stars" : "not solved";
            return $"puzzle {index + 1}/{level.containerList.Count}, moves {LevelManager.moveCount}, {string.Join(", ", pieces)}, {result}";
        }
    }
}
