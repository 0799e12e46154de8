/*
 * Builds the game's scenes in code. BuildBoot creates the persistent GameManager root with its
 * meshes, materials and prefabs, the SoundManager and the example sequence; BuildLevel creates a
 * level's camera, lights, HUD, buttons, LevelManager and InputManager. Objects come from Make
 * inactive, get their fields set, and are then activated, so each script wakes with its fields
 * filled. PuzzleBuilder assembles puzzle containers under the inactive Prefabs holder, where they
 * stay inert until LevelManager instantiates them. The object names and the MainCamera tag set
 * here are what Program looks up.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// What the game's scenes hold, built in code as the engine would load them. Meshes, materials,
    /// sounds and art are blank placeholders.
    /// </summary>
    public static class Scenes
    {
        public const int Boot = 0;
        public const int MainMenu = 1;
        public const int DimensionThree = 3;
        /// <summary>
        /// InputManager gets its placeholder mask from this layer: 1 &lt;&lt; 8 = 256.
        /// </summary>
        public const int PlaceHolderLayer = 8;

        /// <summary>The prefabs: children of an inactive holder under the persistent root, so they never run.</summary>
        public static Transform Prefabs { get; private set; }
        public static GameObject PlaceHolderPrefab { get; private set; }
        public static GameObject FourMoverFacePrefab { get; private set; }
        /// <summary>"Dimension 3, sequence 1": two small puzzles.</summary>
        public static SequenceConfig ExampleSequence { get; private set; }

        static Mesh[] Meshes(int count)
        {
            var meshes = new Mesh[count];
            // Each mesh is a separate blank instance.
            for (int i = 0; i < count; i++) meshes[i] = new Mesh();
            return meshes;
        }

        /// <summary>A game object created inactive, so its scripts wake once the caller has set their fields.</summary>
        public static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
        {
            // The tag is set before deactivation, so the caller's tag holds from the start.
            var go = new GameObject(name) { tag = tag };
            go.SetActive(false);
            // SetParent with false keeps the local transform, so positions set afterwards are
            // relative to the parent.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Scene 0: the persistent root with GameManager and Regulator, and the SoundManager.</summary>
        public static void BuildBoot()
        {
            var root = Make("GameManager");
            // This holder is never activated, so every prefab under it stays inactive in the
            // hierarchy even when set active itself.
            var prefabs = Make("Prefabs", root.transform);
            var manager = root.AddComponent<GameManager>();
            root.AddComponent<Regulator>();
            manager.toggleMeshes = Meshes(4);
            manager.arrowMeshes = Meshes(4);
            manager.arrowFaceMeshes = Meshes(4);
            manager.fourMoverMeshes = Meshes(4);
            manager.pusherMeshes = Meshes(4);
            var materials = new List<Material>();
            // Ten blank materials named "Atlas 0" to "Atlas 9".
            for (int i = 0; i < 10; i++) materials.Add(new Material("Atlas " + i));
            manager.atlasMaterials = materials.ToArray();
            manager.arrowFaceObjects = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                var face = Make("ArrowFace " + i, prefabs.transform);
                face.AddComponent<MeshFilter>();
                face.AddComponent<MeshRenderer>();
                // Face i gets the MoveDirection whose value is entry i of { 2, 1, 0, 3 }: face 0
                // gets value 2, face 3 gets value 3.
                face.AddComponent<ArrowFace>().moveDirectionKey = (BoxMover.MoveDirection)new[] { 2, 1, 0, 3 }[i];
                face.AddComponent<BoxRenderController>();
                // Active itself but still under the inactive holder, so its scripts do not run
                // here.
                face.SetActive(true);
                manager.arrowFaceObjects[i] = face;
            }
            manager.fourMoverUVConfig = ScriptableObject.CreateInstance<FourMoverFace>();
            manager.fourMoverUVConfig.faces = Meshes(12);
            manager.levelColors = new[] { Color.white, Color.white, Color.white, Color.white };
            Prefabs = prefabs.transform;
            // Tagged "PlaceHolder" and put on layer 8, so the InputManager's placeholder mask
            // covers it.
            PlaceHolderPrefab = Make("PlaceHolder", Prefabs, "PlaceHolder");
            PlaceHolderPrefab.layer = PlaceHolderLayer;
            PlaceHolderPrefab.AddComponent<BoxCollider>().isTrigger = true;
            PlaceHolderPrefab.AddComponent<PlaceHolder>();
            PlaceHolderPrefab.SetActive(true);
            FourMoverFacePrefab = Make("FourMoverFace", Prefabs);
            FourMoverFacePrefab.AddComponent<MeshFilter>();
            FourMoverFacePrefab.AddComponent<MeshRenderer>();
            FourMoverFacePrefab.AddComponent<BoxRenderController>();
            FourMoverFacePrefab.SetActive(true);
            ExampleSequence = BuildExampleSequence();
            // The root is activated last, after every field and prefab above is set, so
            // GameManager and Regulator wake to a complete setup.
            root.SetActive(true);

            var sound = Make("SoundManager");
            var soundManager = sound.AddComponent<SoundManager>();
            soundManager.efxSource = sound.AddComponent<AudioSource>();
            soundManager.efxSecSource = sound.AddComponent<AudioSource>();
            soundManager.musicSource = sound.AddComponent<AudioSource>();
            // The lengths matter: the stub AudioSource reports isPlaying for exactly the clip's
            // length after Play, e.g. 0.5 s for "Rotate".
            soundManager.musicSource.clip = new AudioClip("Menu music", 120f);
            soundManager.containerRotate = new AudioClip("Rotate", .5f);
            soundManager.selectBox = new AudioClip("Select", .2f);
            soundManager.moveBox = new AudioClip("Move", .3f);
            soundManager.toggleBlockSuccess = new AudioClip("Toggle", .3f);
            soundManager.toggleBlockFail = new AudioClip("Toggle fail", .3f);
            soundManager.puzzleCompletedSound = new AudioClip("Completed", 1f);
            soundManager.starAwarded = new AudioClip("Star", .4f);
            soundManager.activationSound = new AudioClip("Activation", .4f);
            soundManager.openQuitPanel = new AudioClip("Open quit", .2f);
            soundManager.closeQuitPanel = new AudioClip("Close quit", .2f);
            soundManager.winSound = new AudioClip("Win", 1f);
            sound.SetActive(true);
        }

        static SequenceConfig BuildExampleSequence()
        {
            // Puzzle 1: a linked arrow box stands between the player and the finish.
            var first = new PuzzleBuilder("Puzzle 1");
            // The player and the finish sit at the two ends of the bottom row of the front face,
            // with the arrow box in the middle cell (0,-1,-1).
            first.Player(-1, -1, -1);
            first.Finish(1, -1, -1);
            first.Arrow(0, -1, -1, BoxMover.MoveDirection.Up, 0);
            // Puzzle 2: a toggle block bars the way; a four-direction box and a pusher stand above.
            var second = new PuzzleBuilder("Puzzle 2");
            second.Player(-1, -1, -1);
            second.Finish(1, -1, -1);
            // The toggle block takes the middle cell, on link channel 0 with the two boxes placed
            // on the top row.
            second.Toggle(0, -1, -1, 0, true);
            second.FourMover(-1, 1, -1, 0);
            second.Pusher(1, 1, -1, 0);

            var config = ScriptableObject.CreateInstance<SequenceConfig>();
            config.dimensions = 3;
            config.sequenceNumber = 1;
            // Both puzzles share the same star thresholds, 3 and 5 moves.
            config.puzzles = new[]
            {
                new PuzzleData { puzzle = first.Done(), threeStarMinimum = 3, twoStarMinimum = 5 },
                new PuzzleData { puzzle = second.Done(), threeStarMinimum = 3, twoStarMinimum = 5 },
            };
            return config;
        }

        /// <summary>
        /// Scene 3, a dimension-3 level: the event hub first, then the camera, the cube lights, the HUD,
        /// the LevelManager and InputManager.
        /// </summary>
        public static void BuildLevel() => BuildLevel(null);

        /// <summary>A level whose containers are placed in the scene (a tutorial) when given.</summary>
        public static LevelManager BuildLevel(System.Func<List<GameObject>> placeContainers)
        {
            // The event hub is activated first, so it is awake before any later object in this
            // method wakes.
            var events = Make("EventManager");
            events.AddComponent<ExtendedEvents.EventManager>();
            events.SetActive(true);

            // The MainCamera tag is how Program finds this camera to turn a cell into a screen
            // point for clicks.
            var cam = Make("Main Camera", null, "MainCamera");
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraShake>();
            cam.SetActive(true);

            var lights = Make("Lights");
            var lightController = lights.AddComponent<ContainerLightController>();
            lightController.frontLight = Make("Front light", lights.transform).AddComponent<Light>();
            lightController.bottomLight = Make("Bottom light", lights.transform).AddComponent<Light>();
            lightController.leftLight = Make("Left light", lights.transform).AddComponent<Light>();
            lightController.rightLight = Make("Right light", lights.transform).AddComponent<Light>();
            var faces = new[] { Vector3.left, Vector3.right, Vector3.down, Vector3.up, Vector3.back, Vector3.forward };
            for (int i = 0; i < faces.Length; i++)
            {
                var indicator = Make("Indicator " + i, lights.transform);
                // Lights sits at the origin, so each indicator's world position is its face
                // direction, e.g. (-1,0,0) for indicator 0.
                indicator.transform.localPosition = faces[i];
                // Indicator i gets FaceColors[i], and the directions are listed in FaceIndex order
                // (left, right, bottom, top, front at -z, back at +z), so sorting with
                // SortLightIndicatorAscending keeps the order built here.
                indicator.AddComponent<LightColorIndicator>().associatedColor = FaceColors[i];
            }
            // Children made by Make start inactive, so each light and indicator is switched on
            // before its parent.
            foreach (Transform child in Children(lights.transform)) child.gameObject.SetActive(true);
            lights.SetActive(true);

            var hudObject = Make("HUD");
            var hud = hudObject.AddComponent<HUDUtility>();
            hud.HUD = hudObject;
            var movePanel = Make("Move panel", hudObject.transform);
            hud.moveCountText = Make("Moves", movePanel.transform).AddComponent<UnityEngine.UI.Text>();
            // The win screen is never activated here; it stays hidden, with its Next puzzle
            // button, until LevelManager opens it.
            hud.winScreen = Make("WinScreen", hudObject.transform);
            var winScreen = hud.winScreen.AddComponent<WinScreen>();
            hud.stars = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                hud.stars[i] = Make("Star " + i, hud.winScreen.transform);
                // Stars are spaced 60 units apart and stay inactive until the win screen shows as
                // many as were earned.
                hud.stars[i].transform.localPosition = new Vector3(i * 60, 0, 0);
                hud.stars[i].AddComponent<StarAwardedAnim>();
            }
            hud.nextPuzzleButton = UIButton("Next puzzle", hud.winScreen.transform);
            winScreen.nextPuzzleButton = hud.nextPuzzleButton.gameObject;
            hud.menuButton = UIButton("Menu", hud.winScreen.transform);
            // The tip panel also stays hidden; only its text object is activated, ready for when
            // the panel is shown.
            hud.tipPanel = Make("Tip panel", hudObject.transform);
            hud.tipText = Make("Tip text", hud.tipPanel.transform).AddComponent<UnityEngine.UI.Text>();
            hud.tipText.gameObject.SetActive(true);
            movePanel.SetActive(true);
            hud.moveCountText.gameObject.SetActive(true);
            hudObject.SetActive(true);

            var buttons = Make("Reset buttons", hudObject.transform);
            // These names are what Program's Button finds with GameObject.Find.
            var undo = UIButton("Undo", buttons.transform);
            var reset = UIButton("Reset", buttons.transform);
            var checkpoint = UIButton("Checkpoint", buttons.transform);
            var toCheckpoint = UIButton("Back to checkpoint", buttons.transform);
            buttons.SetActive(true);

            // Placed containers are built before the LevelManager exists, so its Awake sees them
            // in containerList.
            var placed = placeContainers?.Invoke();
            var levelObject = Make("LevelManager");
            var level = levelObject.AddComponent<LevelManager>();
            level.hud = hud;
            if (placed != null) level.containerList = placed;
            // Activation runs LevelManager's Awake, which replaces containerList when the loaded
            // sequence has puzzles.
            levelObject.SetActive(true);
            // Listeners are added after activation, pointing at the level whose Awake has already
            // run.
            undo.onClick.AddListener(level.Undo);
            reset.onClick.AddListener(level.ResetToStart);
            checkpoint.onClick.AddListener(level.SetCheckpoint);
            toCheckpoint.onClick.AddListener(level.ResetToCheckpoint);

            var input = Make("InputManager");
            input.AddComponent<Regulator>();
            var inputManager = input.AddComponent<InputManager>();
            // 1 << 2 = 4, the mask of layer 2.
            inputManager.ignoreRaycast = 1 << 2;
            inputManager.placeHolders = 1 << PlaceHolderLayer;
            input.SetActive(true);
            return level;
        }

        /// <summary>
        /// One colour per face, in the order left, right, bottom, top, front, back.
        /// </summary>
        public static readonly Color[] FaceColors =
        {
            new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1), new Color(0, 1, 1)
        };

        static IEnumerable<Transform> Children(Transform t)
        {
            // Yields the children by index.
            for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
        }

        public static UnityEngine.UI.Button UIButton(string name, Transform parent)
        {
            var go = Make(name, parent);
            go.AddComponent<UnityEngine.UI.Image>();
            var button = go.AddComponent<UnityEngine.UI.Button>();
            // The button is active itself; whether it is shown depends on its parent.
            go.SetActive(true);
            return button;
        }
    }

    /// <summary>
    /// A puzzle prefab as the game holds it: the container at the origin scaled to its cell count,
    /// spawning a trigger placeholder in every cell, with the pieces as its children. Cells are given
    /// in world units, -1..1 for a 3-cell cube; z = -1 is the face towards the camera.
    /// </summary>
    public class PuzzleBuilder
    {
        public readonly GameObject root;
        readonly int m_Size;

        public PuzzleBuilder(string name, int size = 3, Transform holder = null)
        {
            m_Size = size;
            // Containers go under the inactive Prefabs holder unless a holder is given, so they
            // stay inert until copied.
            root = Scenes.Make(name, holder ?? Scenes.Prefabs, "Container");
            // Scaling the root by the cell count lets pieces use local positions divided by the
            // same count.
            root.transform.localScale = Vector3.one * size;
            root.AddComponent<ContainerController>().placeHolder = Scenes.PlaceHolderPrefab;
        }

        public ContainerController container => root.GetComponent<ContainerController>();

        GameObject Piece(string name, string tag, int x, int y, int z)
        {
            var go = new GameObject(name) { tag = tag };
            // Pieces are made active but under the inactive root, so their scripts wait until the
            // container is active in the hierarchy.
            go.transform.SetParent(root.transform, false);
            // With size 3, cell (1,-1,-1) becomes local (1/3,-1/3,-1/3), which the root's scale of
            // 3 turns back into world (1,-1,-1).
            go.transform.localPosition = new Vector3(x, y, z) / m_Size;
            // Each piece is one world unit across after the root's scale.
            go.transform.localScale = Vector3.one / m_Size;
            go.AddComponent<BoxCollider>();
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            go.AddComponent<PuzzleExplode>();
            return go;
        }

        public GameObject Player(int x, int y, int z)
        {
            var go = Piece("Player", "Player", x, y, z);
            go.AddComponent<PlayerController>();
            return go;
        }

        public GameObject Finish(int x, int y, int z)
        {
            var go = Piece("Finish", "Finish", x, y, z);
            go.AddComponent<BoxRenderController>();
            return go;
        }

        public GameObject Blocker(int x, int y, int z) => Piece("Blocker", "Blocker", x, y, z);

        public GameObject Arrow(int x, int y, int z, BoxMover.MoveDirection direction, int channel)
        {
            var go = Piece("Arrow box", "LinkedMover", x, y, z);
            go.AddComponent<BoxRenderController>();
            var arrow = go.AddComponent<ArrowBoxMover>();
            arrow.moveDirectionKey = direction;
            arrow.linkChannel = channel;
            return go;
        }

        /// <summary>A toggle block is a trigger and a placeholder of its own, so it sees boxes move in and out.</summary>
        public GameObject Toggle(int x, int y, int z, int channel, bool activated)
        {
            var go = Piece("Toggle block", "ToggleBlocker", x, y, z);
            // The piece's own collider becomes a trigger, so boxes can enter its cell.
            go.GetComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<PlaceHolder>();
            var toggle = go.AddComponent<ToggleBlock>();
            toggle.linkChannel = channel;
            toggle.activated = activated;
            return go;
        }

        public GameObject FourMover(int x, int y, int z, int channel)
        {
            var go = Piece("Four-direction box", "FourMover", x, y, z);
            go.AddComponent<BoxRenderController>();
            var box = go.AddComponent<FourMoveBox>();
            box.linkChannel = channel;
            // Each four-direction box gets the shared face prefab.
            box.ArrowFace = Scenes.FourMoverFacePrefab;
            return go;
        }

        public GameObject Pusher(int x, int y, int z, int channel)
        {
            var go = Piece("Pusher", "PusherBox", x, y, z);
            go.AddComponent<BoxRenderController>();
            go.AddComponent<PusherBox>().linkChannel = channel;
            return go;
        }

        /// <summary>The finished prefab: active itself, inert while its holder is inactive.</summary>
        public GameObject Done()
        {
            // The holder is still inactive, so the prefab stays inert until LevelManager
            // instantiates it.
            root.SetActive(true);
            return root;
        }
    }
}
