/*
 * Plays tiny puzzles end to end on a cube whose front face holds the cells at z = -1. Each fact
 * builds a puzzle with PuzzleBuilder, loads it through Play, then drives it with Click, Press and
 * Button. It checks grid cells, LevelManager.moveCount, the EventManager stack count and the HUD.
 * A player move is two clicks: the player's cell, then the target cell. A box is worked by
 * clicking its cell, twice for arrow, pusher and four-direction boxes and once for toggles.
 */
using ExtendedEvents;
using UnityEngine;
using Xunit;
using Example;
using static Example.Scenes;

public class LevelTests : LevelTest
{
    [Fact]
    public void TurnTheCubeMoveThePlayerAndReachTheFinish()
    {
        var p = Puzzle();
        // The blocker sits directly above the player, and the finish is two cells to the right on
        // the bottom row.
        p.Player(-1, -1, -1);
        p.Blocker(-1, 0, -1);
        p.Finish(1, -1, -1);
        Play(p);
        var lights = GameObject.Find("Lights").GetComponent<ContainerLightController>();
        // The extra frames let the lights settle. The unturned front face is expected to show
        // FaceColors[4].
        EngineHost.Frames(40);
        Assert.Equal(FaceColors[4], lights.frontLight.color);

        // A quarter turn about the vertical axis has only y and w non-zero, both about 0.70711, so
        // only those two are compared. The front light must then switch to FaceColors[1], and Left
        // must restore FaceColors[4].
        Press("Right");
        var turned = level.currentContainer.transform.rotation;
        var expected = Quaternion.AngleAxis(90, Vector3.up);
        Assert.Equal(expected.y, turned.y, 5);
        Assert.Equal(expected.w, turned.w, 5);
        Assert.Equal(FaceColors[1], lights.frontLight.color);
        Press("Left");
        Assert.Equal(FaceColors[4], lights.frontLight.color);

        var player = Current("Player");
        int stack = Stack;
        // The move onto the blocker is refused: the player, the stack count and the move count all
        // stay the same.
        Click(-1, -1);
        Click(-1, 0);
        Assert.Equal(new Vector3(-1, -1, -1), Cell(player));
        Assert.Equal(stack, Stack);
        Assert.Equal(0, LevelManager.moveCount);

        Click(-1, -1);
        Click(0, -1);
        Assert.Equal(new Vector3(0, -1, -1), Cell(player));
        Assert.Equal(1, LevelManager.moveCount);
        // The second move lands on the finish, so the win screen shows with a count of 2.
        Click(0, -1);
        Click(1, -1);
        Assert.Equal(2, LevelManager.moveCount);
        Assert.True(level.hud.winScreen.activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void LinkedArrowBoxesSlideTogetherAsOneUndoableMove()
    {
        var p = Puzzle();
        p.Player(-1, -1, -1);
        p.Finish(1, 1, 1);
        // The two upward arrows share channel 0, and the rightward one is on channel 1.
        p.Arrow(0, -1, -1, BoxMover.MoveDirection.Up, 0);
        p.Arrow(1, -1, -1, BoxMover.MoveDirection.Up, 0);
        p.Arrow(-1, 1, -1, BoxMover.MoveDirection.Right, 1);
        Play(p);
        // The indexes below assume the components come back in the order the builder added them.
        var boxes = level.currentContainer.GetComponentsInChildren<ArrowBoxMover>();

        // Working one channel-0 box moves both up a cell. The channel-1 box stays put, and all of
        // it counts as a single move that leaves 3 on the stack.
        Click(0, -1);
        Click(0, -1);
        Assert.Equal(new Vector3(0, 0, -1), Cell(boxes[0].gameObject));
        Assert.Equal(new Vector3(1, 0, -1), Cell(boxes[1].gameObject));
        Assert.Equal(new Vector3(-1, 1, -1), Cell(boxes[2].gameObject));
        Assert.Equal(1, LevelManager.moveCount);
        Assert.Equal(3, Stack);

        // One undo must return both linked boxes and empty the stack.
        Button("Undo");
        Assert.Equal(new Vector3(0, -1, -1), Cell(boxes[0].gameObject));
        Assert.Equal(new Vector3(1, -1, -1), Cell(boxes[1].gameObject));
        Assert.Equal(0, Stack);
        NoScriptErrors();
    }

    [Fact]
    public void ToggleBlocksSwitchByChannelAndRefuseWhileABoxSitsInOne()
    {
        var p = Puzzle();
        p.Player(-1, -1, -1);
        p.Finish(1, 1, 1);
        // The first two toggles share channel 0, the third is on channel 1, and all three start
        // activated.
        var near = p.Toggle(0, -1, -1, 0, true);
        p.Toggle(0, 1, -1, 0, true);
        p.Toggle(1, 1, -1, 1, true);
        Play(p);
        var toggles = level.currentContainer.GetComponentsInChildren<ToggleBlock>();
        var player = Current("Player");

        // A single click on a toggle switches its whole channel and counts as a move, while the
        // channel-1 toggle keeps its state.
        Click(0, -1);
        Assert.False(toggles[0].activated);
        Assert.False(toggles[1].activated);
        Assert.True(toggles[2].activated);
        Assert.Equal(1, LevelManager.moveCount);

        Click(-1, -1);
        Click(0, -1);
        Assert.Equal(new Vector3(0, -1, -1), Cell(player));
        // With the player standing in the switched-off toggle's cell, its PlaceHolder reports
        // occupied.
        Assert.True(toggles[0].GetComponent<PlaceHolder>().occupied);

        // Clicking the other channel-0 toggle is refused while that cell is occupied, so both stay
        // off.
        Click(0, 1);
        Assert.False(toggles[0].activated);
        Assert.False(toggles[1].activated);

        // Once the player moves on to (1, -1), the cell is free again and the same click switches
        // channel 0 back on.
        Click(0, -1);
        Click(1, -1);
        Assert.False(toggles[0].GetComponent<PlaceHolder>().occupied);
        Click(0, 1);
        Assert.True(toggles[0].activated);
        Assert.True(toggles[1].activated);
        NoScriptErrors();
    }

    [Fact]
    public void FourDirectionBoxesMoveOnceEachWayWithFacesFollowing()
    {
        var p = Puzzle();
        p.Player(-1, -1, -1);
        p.Finish(1, 1, 1);
        // The blocker above the box leaves up as a direction it cannot take.
        var box = p.FourMover(0, 0, -1, 0);
        p.Blocker(0, 1, -1);
        Play(p);
        box = Current("Four-direction box");
        var faces = GameManager.instance.fourMoverUVConfig.faces;
        var face = box.GetComponentInChildren<MeshFilter>(true);

        // Right, then left, each move once and count as a move.
        Click(0, 0);
        Click(1, 0);
        Assert.Equal(new Vector3(1, 0, -1), Cell(box));
        Assert.Equal(1, LevelManager.moveCount);
        Click(1, 0);
        Click(0, 0);
        Assert.Equal(new Vector3(0, 0, -1), Cell(box));
        // A second move to the right is refused, because that direction was already spent. The
        // count stays at 2.
        Click(0, 0);
        Click(1, 0);
        Assert.Equal(new Vector3(0, 0, -1), Cell(box));
        Assert.Equal(2, LevelManager.moveCount);
        // With right and left used, the child mesh must be face entry 3 of the configured faces.
        Assert.Same(faces[3], box.transform.GetChild(0).GetComponent<MeshFilter>().sharedMesh);
        Assert.Equal(2, Stack);
        // A move up into the blocker adds nothing to the stack.
        Click(0, 0);
        Click(0, 1);
        Assert.Equal(2, Stack);
        // Undo reverses only the last, leftward move, so the box returns to (1, 0, -1).
        Button("Undo");
        Assert.Equal(new Vector3(1, 0, -1), Cell(box));

        var linked = Puzzle();
        linked.Player(-1, -1, -1);
        linked.Finish(1, 1, 1);
        linked.FourMover(0, 0, -1, 0);
        linked.FourMover(0, 1, -1, 0).GetComponent<FourMoveBox>().ArrowFace = null;
        // With linkFourMovers set, moving one box moves the other the same way. The second box has
        // no ArrowFace, which must not break it.
        linked.container.linkFourMovers = true;
        Play(linked);
        var movers = level.currentContainer.GetComponentsInChildren<FourMoveBox>();
        Click(0, 0);
        Click(1, 0);
        Assert.Equal(new Vector3(1, 0, -1), Cell(movers[0].gameObject));
        Assert.Equal(new Vector3(1, 1, -1), Cell(movers[1].gameObject));
        Assert.Equal(1, LevelManager.moveCount);
        Button("Undo");
        Assert.Equal(new Vector3(0, 0, -1), Cell(movers[0].gameObject));
        Assert.Equal(new Vector3(0, 1, -1), Cell(movers[1].gameObject));
        Assert.Equal(0, Stack);
        // The rotation after undo is there only to show it raises no script errors.
        Press("Right");
        NoScriptErrors();
    }

    [Fact]
    public void PushersShoveTheChainAndThePlayerAlongZ()
    {
        var p = Puzzle();
        p.Player(0, 0, 0);
        p.Finish(-1, 1, 1);
        // The pusher behind the player is on channel 0, together with the arrow box. The second
        // pusher is on channel 1, behind the arrow box.
        p.Pusher(0, 0, -1, 0);
        p.Pusher(1, 0, -1, 1);
        p.Arrow(1, 0, 0, BoxMover.MoveDirection.Up, 0);
        // allowPlayerPush lets a pusher shove the player, who otherwise would block it.
        p.container.allowPlayerPush = true;
        Play(p);
        var player = Current("Player");
        var pushers = level.currentContainer.GetComponentsInChildren<PusherBox>();
        var box = Current("Arrow box");

        // Working the pusher moves it from z = -1 to 0 and shoves the player from z = 0 to 1. This
        // is one move and leaves 3 on the stack.
        Click(0, 0);
        Click(0, 0);
        Assert.Equal(new Vector3(0, 0, 1), Cell(player));
        Assert.Equal(new Vector3(0, 0, 0), Cell(pushers[0].gameObject));
        Assert.Equal(1, LevelManager.moveCount);
        Assert.Equal(3, Stack);

        Click(1, 0);
        Click(1, 0);
        Assert.Equal(new Vector3(1, 0, 1), Cell(box));
        Assert.Equal(new Vector3(1, 0, 0), Cell(pushers[1].gameObject));
        // Working the same pusher again leaves it at z = 0.
        Click(1, 0);
        Click(1, 0);
        Assert.Equal(new Vector3(1, 0, 0), Cell(pushers[1].gameObject));

        // Undo must return both the arrow box and the second pusher to their cells before the
        // push.
        Button("Undo");
        Assert.Equal(new Vector3(1, 0, 0), Cell(box));
        Assert.Equal(new Vector3(1, 0, -1), Cell(pushers[1].gameObject));

        var linked = Puzzle();
        linked.Player(0, -1, -1);
        linked.Finish(1, 1, 1);
        linked.Pusher(-1, 0, -1, 0);
        linked.Pusher(1, 0, -1, 0);
        // With allowLinkedPushers, working either channel-0 pusher moves both, as one move that
        // leaves 3 on the stack.
        linked.container.allowLinkedPushers = true;
        Play(linked);
        pushers = level.currentContainer.GetComponentsInChildren<PusherBox>();
        Click(-1, 0);
        Click(-1, 0);
        Assert.Equal(new Vector3(-1, 0, 0), Cell(pushers[0].gameObject));
        Assert.Equal(new Vector3(1, 0, 0), Cell(pushers[1].gameObject));
        Assert.Equal(1, LevelManager.moveCount);
        Assert.Equal(3, Stack);
        Button("Undo");
        Assert.Equal(new Vector3(1, 0, -1), Cell(pushers[1].gameObject));
        NoScriptErrors();
    }

    [Fact]
    public void UndoResetAndCheckpoint()
    {
        var p = Puzzle();
        p.Player(-1, -1, -1);
        p.Finish(1, 1, 1);
        Play(p);
        var player = Current("Player");

        Click(-1, -1);
        Click(0, -1);
        // The rotation is undone before the move, in reverse order: the first undo restores the
        // identity rotation and the second returns the player.
        Press("Right");
        Button("Undo");
        Assert.Equal(Quaternion.identity.w, level.currentContainer.transform.rotation.w, 5);
        Button("Undo");
        Assert.Equal(new Vector3(-1, -1, -1), Cell(player));

        Click(-1, -1);
        Click(0, -1);
        Button("Checkpoint");
        int atCheckpoint = LevelManager.moveCount;
        Click(0, -1);
        Click(0, 0);
        // The rotation after the checkpoint does not change the move count, which is only one
        // above the checkpoint.
        Press("Up");
        Assert.Equal(atCheckpoint + 1, LevelManager.moveCount);
        // Going back to the checkpoint restores the player's cell, the move count and the
        // unrotated cube together.
        Button("Back to checkpoint");
        Assert.Equal(new Vector3(0, -1, -1), Cell(player));
        Assert.Equal(atCheckpoint, LevelManager.moveCount);
        Assert.Equal(Quaternion.identity.w, level.currentContainer.transform.rotation.w, 5);

        // Reset goes past the checkpoint to the puzzle's start, with no moves and an empty stack.
        Button("Reset");
        Assert.Equal(new Vector3(-1, -1, -1), Cell(player));
        Assert.Equal(0, LevelManager.moveCount);
        Assert.Equal(0, Stack);
        NoScriptErrors();
    }

    [Fact]
    public void SolvingGivesSavedStarsThenTheNextPuzzleAndTheMenu()
    {
        var first = Puzzle();
        first.Player(-1, -1, -1);
        first.Finish(1, -1, -1);
        var second = Puzzle();
        second.Player(-1, -1, -1);
        second.Finish(0, -1, -1);
        Play(first, second);

        Click(-1, -1);
        Click(0, -1);
        Click(0, -1);
        Click(1, -1);
        Assert.True(level.hud.winScreen.activeSelf);
        // Solving in 2 moves must light the third star, index 2, and show the next-puzzle button
        // because another puzzle follows.
        Assert.True(level.hud.stars[2].activeSelf);
        Assert.True(level.hud.nextPuzzleButton.gameObject.activeSelf);
        // Clearing the list before Load shows that the result was written to the save folder and
        // read back: 3 stars and a best count of 2.
        SaveLoad.puzzleInfo.Clear();
        SaveLoad.Load();
        Assert.Equal(3, SaveLoad.puzzleInfo[0].currentStars);
        Assert.Equal(2, SaveLoad.puzzleInfo[0].bestMoveCount);

        // The next puzzle's container becomes current, the solved one is hidden, and the move
        // count starts again at 0.
        Button("Next puzzle");
        Assert.False(level.hud.winScreen.activeSelf);
        Assert.Same(level.containerList[1], level.currentContainer);
        Assert.False(level.containerList[0].activeSelf);
        Assert.Equal(0, LevelManager.moveCount);

        Click(-1, -1);
        Click(0, -1);
        Assert.True(level.hud.winScreen.activeSelf);
        // The second puzzle is the last one in the sequence, so its win screen hides the
        // next-puzzle button.
        Assert.False(level.hud.nextPuzzleButton.gameObject.activeSelf);

        EngineHost.Click(level.hud.menuButton.gameObject);
        EngineHost.Frame();
        // One frame after the menu button, the active scene must be the main menu's build index.
        Assert.Equal(MainMenu, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        NoScriptErrors();
    }
}
