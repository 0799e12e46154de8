using System.Linq;
using ExtendedEvents;
using Example;
using UnityEngine;

/// <summary>Plays puzzles built as prefabs through the level scene, with input fed to the InputManager.</summary>
public abstract class LevelTest : GameTest
{
    protected LevelManager level;
    protected Camera cam;

    protected LevelTest()
    {
        EngineHost.RegisterScene(Scenes.DimensionThree, Scenes.BuildLevel);
        Boot();
    }

    protected static PuzzleBuilder Puzzle() => new PuzzleBuilder("Puzzle");

    /// <summary>Loads the puzzles as sequence 1 of dimension 3, the way a sequence button does.</summary>
    protected void Play(params PuzzleBuilder[] puzzles)
    {
        var config = ScriptableObject.CreateInstance<SequenceConfig>();
        config.dimensions = 3;
        config.sequenceNumber = 1;
        config.puzzles = puzzles.Select(p => new PuzzleData { puzzle = p.Done() }).ToArray();
        var sequence = new Sequence();
        sequence.AssignPuzzleInfo(config, SaveLoad.puzzleInfo);
        GameManager.instance.LoadSequenceIntoScene(sequence);
        EngineHost.Frames(2);
        level = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }

    protected GameObject Current(string name) => level.currentContainer.GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject;

    /// <summary>A mouse click on the front-face cell x, y, then frames for what it starts to play out.</summary>
    protected void Click(int x, int y)
    {
        Input.ClickMouse(cam.WorldToScreenPoint(new Vector3(x, y, -1.5f)));
        EngineHost.Frames(40);
    }

    protected void Press(string button)
    {
        Input.PressButton(button);
        EngineHost.Frames(50);
    }

    protected void Button(string name)
    {
        EngineHost.Click(GameObject.Find(name));
        EngineHost.Frames(120);
    }

    protected static Vector3 Cell(GameObject go)
    {
        var p = go.transform.position;
        return new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), Mathf.RoundToInt(p.z));
    }

    protected static int Stack => EventManager.instance.stackCount;
}
