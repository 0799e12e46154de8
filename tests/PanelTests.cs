/*
 * Builds a puzzle select panel and a tutorial puzzle panel by hand, then checks star-based
 * unlocking, per-puzzle stats and which button shows as selected. The builder is public so the HUD
 * tutorial test can reuse it.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : GameTest
{
    /// <summary>Five unlock images, five puzzle buttons and the stats panel with its two lines.</summary>
    public static PuzzleSelect PuzzleSelectPanel(Transform parent)
    {
        // The stats object is a sibling of the panel under parent, and its Stars text precedes
        // Moves, so the tests' text[0] and text[1] read them in that order.
        var panel = Scenes.Make("Puzzle select", parent);
        for (int i = 0; i < 5; i++) Scenes.Make("Unlock " + i, panel.transform).AddComponent<Image>().gameObject.SetActive(true);
        for (int i = 0; i < 5; i++) Scenes.UIButton("Puzzle " + (i + 1), panel.transform).gameObject.SetActive(false);
        var stats = Scenes.Make("Puzzle stats", parent);
        Scenes.Make("Stars", stats.transform).AddComponent<Text>();
        Scenes.Make("Moves", stats.transform).AddComponent<Text>();
        var select = panel.AddComponent<PuzzleSelect>();
        select.puzzleStats = stats;
        return select;
    }

    [Fact]
    public void PuzzleSelectShowsPuzzlesByStarsWithTheirStatsAndTheTutorialPanelItsSelection()
    {
        Boot();
        var sequence = GameManager.instance.currentSequence;
        // All five puzzles need 4 moves for three stars and 6 for two. Here 4 moves earns 3 stars,
        // 9 moves earns 1, and the other three puzzles stay unplayed.
        sequence.puzzleData = Enumerable.Range(0, 5).Select(i => new PuzzleData { twoStarMinimum = 6, threeStarMinimum = 4 }).ToArray();
        sequence.puzzleData[0].AssignStars(4);
        sequence.puzzleData[1].AssignStars(9);
        var select = PuzzleSelectPanel(null);
        select.gameObject.SetActive(true);
        EngineHost.Frame();

        // The two played puzzles and the one after them are unlocked, and the third button is
        // shown. Stats start on the first puzzle: at three stars only the move count shows, at
        // fewer stars the moves are set against the two-star mark of 6, and an unplayed puzzle
        // shows --.
        Assert.Equal(new[] { true, true, true, false, false }, select.unlockImages.Select(i => i.gameObject.activeSelf));
        Assert.True(select.selectedButtons[2].gameObject.activeSelf);
        var text = select.puzzleStats.GetComponentsInChildren<Text>(true);
        Assert.Equal("Stars: 3/3", text[0].text);
        Assert.Equal("Moves: 4", text[1].text);
        Assert.Equal(1, select.selectedButtons[0].image.color.a);
        select.SetSelectedImage(1);
        Assert.Equal("Stars: 1/3", text[0].text);
        Assert.Equal("Moves: 9/6", text[1].text);
        Assert.Equal(0, select.selectedButtons[0].image.color.a);
        select.SetSelectedImage(2);
        Assert.Equal("Moves: --", text[1].text);

        var tutorial = Scenes.Make("Tutorial panel");
        for (int i = 0; i < 3; i++) Scenes.UIButton("Tutorial " + i, tutorial.transform);
        var panel = tutorial.AddComponent<TutorialPuzzlePanel>();
        tutorial.SetActive(true);
        EngineHost.Frame();
        // The tutorial panel highlights its first button at start. SetSelectedPuzzle(2) moves the
        // highlight to the third button, and SetButtonInteractable(false) disables all of them.
        Assert.Equal(new[] { 1f, 0f, 0f }, panel.buttons.Select(b => b.image.color.a));
        panel.SetSelectedPuzzle(2);
        Assert.Equal(new[] { 0f, 0f, 1f }, panel.buttons.Select(b => b.image.color.a));
        panel.SetButtonInteractable(false);
        Assert.All(panel.buttons, b => Assert.False(b.interactable));
        NoScriptErrors();
    }
}
