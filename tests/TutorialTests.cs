/*
 * Plays the tutorial scenes. PlayTutorial registers scene 6 as a level holding a tip manager and
 * one hand-built puzzle per callback, loads it, and records every tip text shown and every
 * tutorial completion. Tests then drive input and time, compare the recorded tips with the parsed
 * tip file for each puzzle, and check the flags saved to player data. A separate test parses a tip
 * file under a comma-decimal culture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExtendedEvents;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : LevelTest
{
    const int TutorialScene = 6;
    /// <summary>
    /// Tip text on the HUD at each UpdateTipTextMessage, kept in order and cleared after each
    /// puzzle check.
    /// </summary>
    readonly List<string> shown = new List<string>();
    /// <summary>
    /// Count of TutorialCompleteMessage seen so far.
    /// </summary>
    int completed;
    HelpTipManager tips;

    /// <summary>
    /// Tip files are read from a Tips folder beside the test binaries; a missing file throws from
    /// File.ReadAllText.
    /// </summary>
    public static TextAsset TipFile(string name) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Tips", name)));

    /// <summary>A tutorial scene: the tip manager, then the containers placed in the scene, each with its tutorial script.</summary>
    void PlayTutorial(string tipFile, params Action<PuzzleBuilder, Transform>[] puzzles)
    {
        // The builder runs when the level loads. The tip manager comes first, with touch and
        // keyboard variants of the file, then each callback fills one PuzzleBuilder under a shared
        // holder and may add objects to the HUD.
        EngineHost.RegisterScene(TutorialScene, () => Scenes.BuildLevel(() =>
        {
            var manager = Scenes.Make("TipManager");
            var selector = manager.AddComponent<GetCorrectTipScript>();
            selector.touchText = TipFile(tipFile + "Touch.txt");
            selector.keyboardText = TipFile(tipFile + "Keyboard.txt");
            tips = manager.AddComponent<HelpTipManager>();
            tips.scriptSelector = selector;
            manager.SetActive(true);
            var holder = new GameObject("Puzzles").transform;
            return puzzles.Select(place =>
            {
                var p = new PuzzleBuilder("Tutorial puzzle", 3, holder);
                place(p, GameObject.Find("HUD").transform);
                return p.Done();
            }).ToList();
        }));
        GameManager.LoadLevel(TutorialScene - 1);
        EngineHost.Frame();
        // The level manager and camera are looked up once a frame has passed and the scene exists.
        // The listeners attached next read the HUD's tip text at the moment each message arrives.
        level = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        EventManager.RegisterListener<UpdateTipTextMessage>(m => shown.Add(level.hud.tipText.text));
        EventManager.RegisterListener<TutorialCompleteMessage>(m => completed++);
        EngineHost.Frame();
    }

    void AssertTipShownAndDone(int puzzle, int done)
    {
        // The recorded tips must equal the puzzle's messages exactly, in order and with no extras.
        // Puzzle numbers start at 1, hence the index puzzle - 1.
        Assert.Equal(tips.tips[puzzle - 1].messages, shown);
        Assert.Equal(done, completed);
        Assert.False(level.hud.tipPanel.activeSelf);
        Assert.True(level.hud.winScreen.activeSelf);
        // Clearing lets the next puzzle be checked on its own.
        shown.Clear();
    }

    void TipSays(string words) => Assert.Contains(words, level.hud.tipText.text);

    /// <summary>
    /// Player at one corner, (-1,-1,-1), and the finish at the opposite one, (1,1,1).
    /// </summary>
    static void Player(PuzzleBuilder p) { p.Player(-1, -1, -1); p.Finish(1, 1, 1); }

    /// <summary>The tutorial scenes' puzzle bar: one button a puzzle.</summary>
    static TutorialPuzzlePanel TutorialPuzzleBar(Transform hud)
    {
        var panel = Scenes.Make("Tutorial puzzle bar", hud);
        for (int i = 1; i <= 8; i++) Scenes.UIButton("Tutorial puzzle " + i, panel.transform);
        // Eight buttons, one per main tutorial puzzle. The bar is wired into HUDUtility so the
        // tutorial can highlight the current puzzle.
        var bar = hud.GetComponent<HUDUtility>().tutorialPuzzleSelect = panel.AddComponent<TutorialPuzzlePanel>();
        panel.SetActive(true);
        return bar;
    }

    [Fact]
    public void MainTutorialRunsEachPuzzleToItsEndShowingItsTips()
    {
        TutorialPuzzlePanel bar = null;
        PlayTutorial("MainTutorial",
            (p, h) => { Player(p); p.root.AddComponent<Tutorial1Script>(); bar = TutorialPuzzleBar(h); },
            (p, h) => { Player(p); p.Arrow(0, -1, -1, BoxMover.MoveDirection.Up, 0); p.root.AddComponent<Tutorial2Script>(); },
            (p, h) => { Player(p); p.Arrow(0, -1, -1, BoxMover.MoveDirection.Up, 0); p.root.AddComponent<Tutorial3Script>().puzzleNumber = 3; },
            (p, h) => { Player(p); p.Toggle(0, -1, -1, 0, true); p.root.AddComponent<Tutorial4Script>().puzzleNumber = 4; },
            (p, h) => { Player(p); p.Toggle(0, -1, -1, 0, true); p.root.AddComponent<Tutorial5Script>().puzzleNumber = 5; },
            (p, h) => { Player(p); p.FourMover(1, 0, 0, 0); p.root.AddComponent<Tutorial6Script>().puzzleNumber = 6; },
            (p, h) => { Player(p); p.Pusher(1, 0, -1, 0); p.Arrow(1, 0, 0, BoxMover.MoveDirection.Up, 1); p.root.AddComponent<PushTutorial1Script>().puzzleNumber = 7; },
            (p, h) => { Player(p); p.FourMover(0, 0, -1, 0); p.root.AddComponent<Tutorial7Script>().puzzleNumber = 8; });
        // The tip file parses into eight tips for puzzles 1 to 8. The first has level 2, and its
        // first message starts with a space.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, tips.tips.Select(t => t.puzzle));
        Assert.Equal(2f, tips.tips[0].level);
        Assert.StartsWith(" Click", tips.tips[0].messages[0]);

        // Each puzzle waits for its opening tips, is solved with clicks or presses, then moves on
        // through Next puzzle. The completion count grows by one per puzzle.
        EngineHost.Seconds(2.1f); Click(-1, -1); Click(0, -1); Press("Right");
        AssertTipShownAndDone(1, 1);
        Button("Next puzzle");
        EngineHost.Seconds(1.3f); TipSays("Click an arrow box"); Click(0, -1); Click(0, -1); TipSays("slid the way"); EngineHost.Seconds(1.3f);
        AssertTipShownAndDone(2, 2);
        Button("Next puzzle");
        EngineHost.Seconds(1.9f); Click(0, -1); Click(0, -1);
        AssertTipShownAndDone(3, 3);
        Button("Next puzzle");
        EngineHost.Seconds(1.3f); TipSays("Click a toggle block"); Click(0, -1); TipSays("switched");
        EngineHost.Seconds(2f); TipSays("Move the player"); Click(-1, -1); Click(0, -1);
        AssertTipShownAndDone(4, 4);
        Button("Next puzzle");
        EngineHost.Seconds(1.7f); Click(0, -1);
        AssertTipShownAndDone(5, 5);
        Button("Next puzzle");
        EngineHost.Seconds(1.4f); Click(0, 0); Click(1, 0); EngineHost.Seconds(2f);
        AssertTipShownAndDone(6, 6);
        Button("Next puzzle");
        EngineHost.Seconds(3.3f); Click(1, 0); Click(1, 0); EngineHost.Seconds(4.2f);
        AssertTipShownAndDone(7, 7);
        Button("Next puzzle");
        // Before the last puzzle, the bar highlights its eighth button and the main tutorial
        // already counts as completed. The saved mainTut flag is checked once the last puzzle is
        // done.
        Assert.Equal(Enumerable.Range(0, 8).Select(i => i == 7 ? 1f : 0f), bar.buttons.Select(b => b.image.color.a));
        Assert.True(GameManager.instance.hasCompletedMainTut);
        EngineHost.Seconds(1.4f); Click(0, 0); Click(1, 0); EngineHost.Seconds(2f);
        AssertTipShownAndDone(8, 8);
        SaveLoad.LoadPlayerData();
        Assert.True(SaveLoad.playerData.mainTut);
        NoScriptErrors();
    }

    [Fact]
    public void TipLevelsReadTheSameWhereTheDecimalSeparatorIsAComma()
    {
        // The culture is switched to German, whose decimal separator is a comma, and restored in
        // finally so later tests parse as before.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            var manager = Scenes.Make("TipManager");
            var tipManager = manager.AddComponent<HelpTipManager>();
            // The level value is rewritten to 1.5, so reading it back as one and a half depends on
            // the separator being handled.
            tipManager.helpText = new TextAsset(TipFile("HUDTutorialKeyboard.txt").text.Replace("\"Level\": 1,", "\"Level\": 1.5,"));
            manager.SetActive(true);
            Assert.Equal(1.5f, tipManager.tips[0].level);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void HudTutorialAdvancesOnEachTurnAndSavesItsFlag()
    {
        // Touch input makes the tip selector use the touch file, whose first message ends with
        // "Swipe to go on".
        Input.touchSupported = true;
        HUDTutorial1Script script = null;
        PlayTutorial("HUDTutorial", (p, h) =>
        {
            Player(p);
            var hud = h.GetComponent<HUDUtility>();
            hud.winScreen = Scenes.Make("Tutorial win screen", h);
            hud.moveCountText.transform.parent.gameObject.SetActive(false);
            hud.puzzleSelect = PanelTests.PuzzleSelectPanel(h);
            script = p.root.AddComponent<HUDTutorial1Script>();
            script.hud = hud;
            // Ten glow objects give the script HUD parts to fade.
            script.HUDFadeComponents = Enumerable.Range(0, 10).Select(i => MenuScene.Glow("HUD part " + i, h).GetComponent<Fade>()).ToList();
            script.launchResetTut = Scenes.UIButton("Reset tutorial", h);
            script.launchResetTut.interactable = false;
            script.puzzleStats = Scenes.Make("Puzzle stats", h);
            script.resetButtons = Scenes.Make("Reset buttons shown", h);
        });
        // The firstTut flag is already saved once the tutorial has started.
        SaveLoad.LoadPlayerData();
        Assert.True(SaveLoad.playerData.firstTut);
        Assert.EndsWith("Swipe to go on", tips.tips[0].messages[0]);

        // Five presses reach the move counter tip and reveal the counter. Fourteen in total show
        // every message, reveal the reset buttons and enable the reset tutorial button, and the
        // fifteenth completes the tutorial and hides the tip panel.
        for (int i = 0; i < 5; i++) Press("Right");
        Assert.True(level.hud.moveCountText.transform.parent.gameObject.activeSelf);
        TipSays("move counter");
        for (int i = 5; i < 14; i++) Press("Right");
        Assert.Equal(tips.tips[0].messages, shown);
        Assert.True(script.resetButtons.activeSelf);
        TipSays("reset buttons");
        Assert.True(script.launchResetTut.interactable);
        Assert.Equal(0, completed);
        Press("Right");
        Assert.Equal(1, completed);
        Assert.False(level.hud.tipPanel.activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void ResetButtonsTutorialWalksThroughEachButtonAndSavesItsFlag()
    {
        ResetButtonsTutorialScript script = null;
        PlayTutorial("ResetTutorial", (p, h) =>
        {
            Player(p);
            p.Arrow(0, -1, -1, BoxMover.MoveDirection.Up, 0);
            p.Toggle(1, 1, -1, 0, true);
            script = p.root.AddComponent<ResetButtonsTutorialScript>();
            script.fourMoveBox = p.FourMover(1, 0, -1, 0);
            // The script walks through six glow objects and the four reset buttons, which are
            // found by name.
            script.resetButtonsGlow = Enumerable.Range(0, 6).Select(i => MenuScene.Glow("Glow " + i, h)).ToArray();
            script.quitMenuPointer = Scenes.Make("Quit pointer", h);
            script.resetButtons = new[] { "Undo", "Reset", "Checkpoint", "Back to checkpoint" }.Select(n => GameObject.Find(n).GetComponent<Button>()).ToArray();
        });

        // The tip count climbs by three per step: 2 after the opening wait, 5 after Undo, 8 after
        // Reset and 11 after Checkpoint. Each following button becomes interactable as its tip
        // appears.
        EngineHost.Seconds(4.5f);
        Assert.Equal(2, shown.Count);
        Button("Undo"); EngineHost.Seconds(4.1f);
        Assert.Equal(5, shown.Count);
        Button("Reset"); EngineHost.Seconds(2.2f);
        Assert.Equal(8, shown.Count);
        Assert.True(script.resetButtons[2].interactable);
        TipSays("checkpoint button");
        Button("Checkpoint");
        TipSays("checkpoint is set");
        EngineHost.Seconds(2.9f);
        Assert.Equal(11, shown.Count);
        Assert.True(script.resetButtons[3].interactable);
        TipSays("go back to the checkpoint");
        EngineHost.Click(GameObject.Find("Back to checkpoint"));
        TipSays("undone");
        EngineHost.Seconds(2.2f);
        // After going back to the checkpoint, the quit menu pointer shows and resetTut is saved.
        // One more Right finishes the tutorial with every message shown exactly once.
        Assert.True(script.quitMenuPointer.activeSelf);
        SaveLoad.LoadPlayerData();
        Assert.True(SaveLoad.playerData.resetTut);
        Press("Right");
        AssertTipShownAndDone(1, 1);
        NoScriptErrors();
    }
}
