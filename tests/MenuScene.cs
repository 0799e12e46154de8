/*
 * Builds the main menu in code and fills each component's fields the way the scene file would: the
 * camera and its effects, the sequence buttons, sliders and requirements of dimension 3, the main
 * menu script, the panel manager, the settings and the tutorial buttons. Objects are mostly
 * configured while inactive and activated after their fields are set, so each component's start-up
 * code sees its references. The public fields and the static Current let tests reach these parts
 * after Build.
 */
using System.Collections.Generic;
using System.Linq;
using ExtendedEvents;
using Example;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Scene 1, the main menu, as the engine would load it: the camera with its effects, the four
/// dimension containers, the sequence select of dimension 3, the tutorial buttons, the swipe tutorial,
/// the pause, quit and settings panels.
/// </summary>
public class MenuScene
{
    public MainMenuScript menu;
    public Camera camera;
    public MenuManager panels;
    public SequenceSelectManager sequences;
    public SequenceStatPanel statPanel;
    public Text requirementText;
    public GameObject bonus;
    public VolumeController music, effects;
    public SettingsController quality;
    public ScreenResolutionController resolution;
    public UnlockPuzzle unlock;
    public GameObject tutorialPanel;
    public TutorialButton tutorialButton;
    public TutorialButton2 tutorialButton2;

    /// <summary>
    /// Set by Build. It holds the last menu built, for tests to read.
    /// </summary>
    public static MenuScene Current;

    /// <summary>
    /// Activates the new object unless active is false. Passing false lets a caller add components
    /// before start-up code runs.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = Scenes.Make(name, parent);
        if (active) go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Makes a black image at the given alpha with a Fade that uses it as blackScreen. Fade
    /// messages are ignored unless messages is true.
    /// </summary>
    static Fade Fading(string name, Transform parent, float alpha, bool messages = false, bool active = true)
    {
        var go = Scenes.Make(name, parent);
        var image = go.AddComponent<Image>();
        image.color = new Color(0, 0, 0, alpha);
        var fade = go.AddComponent<Fade>();
        fade.blackScreen = image;
        fade.doRegisterForMessages = messages;
        if (active) go.SetActive(true);
        return fade;
    }

    /// <summary>A glowing image: its Fade, and the CycleGlow that drives it.</summary>
    public static CycleGlow Glow(string name, Transform parent)
    {
        // The fader is created inactive so that CycleGlow is already attached when the object is
        // activated.
        var fade = Fading(name, parent, 1, false, false);
        var glow = fade.gameObject.AddComponent<CycleGlow>();
        fade.gameObject.SetActive(true);
        return glow;
    }

    /// <summary>
    /// Each config has five default PuzzleData entries for the given sequence number in dimension
    /// 3.
    /// </summary>
    static SequenceConfig Config(int sequence) 
    {
        var config = ScriptableObject.CreateInstance<SequenceConfig>();
        config.dimensions = 3;
        config.sequenceNumber = sequence;
        config.puzzles = Enumerable.Range(0, 5).Select(i => new PuzzleData()).ToArray();
        return config;
    }

    public static void Build() => Current = new MenuScene();

    MenuScene()
    {
        // The EventManager is activated ahead of every other component built below.
        Make("EventManager", null, false).AddComponent<EventManager>().gameObject.SetActive(true);

        var cam = Scenes.Make("Menu camera", null, "MainCamera");
        cam.transform.position = new Vector3(10, 10, -10);
        camera = cam.AddComponent<Camera>();
        cam.AddComponent<VignetteAndChromaticAberration>().chromaticAberration = -9.1f;
        cam.AddComponent<MainMenuEffectsControl>();
        cam.AddComponent<DepthOfField>().enabled = false;
        // This effect is shared: MenuManager gets it as m_DepthEffect, and its mainMenu is filled
        // in after the menu script exists.
        var blur = cam.AddComponent<OnMenuOpenEffect>();
        blur.menuFocal = 1.2f;
        cam.SetActive(true);

        var canvas = Make("Canvas");
        var statObject = Scenes.Make("Sequence stats", canvas.transform);
        statPanel = statObject.AddComponent<SequenceStatPanel>();
        statPanel.panelImage = statObject.AddComponent<Image>();
        // Three Text children are added to hold the panel's stats.
        for (int i = 0; i < 3; i++) Make("Stat " + i, statObject.transform).AddComponent<Text>();
        statPanel.button = Scenes.UIButton("Play", statObject.transform);
        statPanel.lockImage = Make("Lock", statObject.transform);

        var requirement = Scenes.Make("Requirement", canvas.transform);
        requirement.AddComponent<Image>();
        requirementText = Make("Requirement text", requirement.transform).AddComponent<Text>();

        var dimension = Scenes.Make("Dimension 3 sequences", canvas.transform);
        // Sequences 1 to 6 each get a fading button whose "Unlocked" child starts transparent.
        // Each button points at the shared stat panel and has its own five-puzzle config.
        for (int s = 1; s <= 6; s++)
        {
            var fade = Fading("Sequence " + s, dimension.transform, 1, false, false);
            fade.gameObject.AddComponent<Button>();
            Fading("Unlocked", fade.transform, 0, false, false);
            var button = fade.gameObject.AddComponent<SequenceSelectButton>();
            button.sequenceStatPanel = statObject;
            button.sequenceConfig = Config(s);
            fade.gameObject.SetActive(true);
        }
        // Each pair is a start and end sequence for one progress slider. For example, (2, 4)
        // yields "Progress 2-4".
        var ranges = new[] { (1, 1), (1, 2), (1, 3), (2, 3), (2, 4), (3, 4), (1, 7), (2, 7), (3, 7) };
        foreach (var (start, end) in ranges)
        {
            var slider = Scenes.Make($"Progress {start}-{end}", dimension.transform);
            slider.AddComponent<Slider>();
            var progress = slider.AddComponent<SequenceSelectSlider>();
            progress.startSequence = start;
            progress.endSequence = end;
            progress.reqText = "Complete";
            slider.SetActive(true);
        }
        // The bonus button uses sequence 7 and is also handed to the manager as ButtonSevenImage.
        bonus = Fading("Bonus sequence", canvas.transform, 1, false, false).gameObject;
        bonus.AddComponent<Button>();
        var final = bonus.AddComponent<SequenceSelectButton_Final>();
        final.sequenceStatPanel = statObject;
        final.sequenceConfig = Config(7);
        // The manager is added only after all buttons and sliders exist, and the object is
        // activated only once the requirements are set.
        sequences = dimension.AddComponent<SequenceSelectManager>();
        sequences.requirementText = requirementText;
        sequences.ButtonSevenImage = bonus;
        sequences.starRequirement3 = 20;
        sequences.puzzleRequirement4 = 15;
        sequences.starRequirement5 = 40;
        sequences.puzzlesRequirement6 = 25;
        sequences.starRequirement6 = 70;
        sequences.totalStarRequirement = 80;
        sequences.threeStarredRequirement = 25;
        dimension.SetActive(true);

        // The swipe tutorial parent stays inactive, so its faders and glow are inactive in the
        // hierarchy even though each was activated.
        var swipeTut = Make("Swipe tutorial", canvas.transform, false);
        var swipeImage = Fading("Swipe image", swipeTut.transform, 1);
        Make("Swipe arrow animation", swipeImage.transform).AddComponent<Animator>();
        var swipeArrow = Fading("Swipe arrow", swipeTut.transform, 1);
        var swipeGlow = Glow("Swipe glow", swipeTut.transform);

        var menuObject = Scenes.Make("Main menu");
        menu = menuObject.AddComponent<MainMenuScript>();
        menu.mainCamera = cam;
        menu.levelSelectLight = Make("Level select light");
        menu.levelSelectTarget = Make("Level select target");
        menu.levelSelectTarget.transform.position = new Vector3(10, -5, -10);
        menu.SequenceSelectTarget = Make("Sequence select target").transform;
        menu.SequenceSelectTarget.position = new Vector3(10, 5, -6);
        menu.SequenceSelectTarget.rotation = Quaternion.AngleAxis(30, Vector3.right);
        // The real and the fake field point at the same manager. UnlockPuzzle is wired the same
        // way below.
        menu.threeSequence = menu.threeSequenceFake = sequences;
        menu.tutorialPuzzleMenu = Make("Tutorial puzzle menu", canvas.transform, false);
        menu.sequencePuzzlePanel = Make("Sequence puzzle panel", canvas.transform, false);
        menu.menuMusic = new AudioClip("Menu music", 120);
        menu.cameraMoveUpEffect = new AudioClip("Camera up", .5f);
        menu.cameraMoveSideEffect = new AudioClip("Camera side", .5f);
        menu.fadeCanvas = Fading("Fade canvas", canvas.transform, 1, true);
        menu.fadeCanvasTwo = Fading("Fade canvas two", canvas.transform, 1);
        menu.pauseMenuButton = Make("Pause button", canvas.transform, false);
        menu.swipeTut = swipeTut;
        menu.swipeTutorialImage = swipeImage;
        menu.SwipeGlow = swipeGlow;
        menu.swipeArrow = swipeArrow;
        // Six glowing tutorial buttons are made, each with a CycleGlow.
        menu.tutorialButtons = Enumerable.Range(0, 6).Select(i => Glow("Tutorial glow " + i, canvas.transform)).ToArray();
        // The four containers are named from 2 to 5 and spaced 10 apart on x. For example, i = 3
        // gives "Dimension container 5" at (30, -5, 0).
        menu.containers = Enumerable.Range(0, 4).Select(i => Make("Dimension container " + (i + 2))).ToList();
        for (int i = 0; i < 4; i++) menu.containers[i].transform.position = new Vector3(10 * i, -5, 0);
        blur.mainMenu = menu;
        // The menu script is activated only after every field it uses has been filled in.
        menuObject.SetActive(true);

        var pause = Scenes.Make("Panels");
        panels = pause.AddComponent<MenuManager>();
        panels.m_DepthEffect = blur;
        panels.backOutPause = new AudioClip("Back", .2f);
        panels.pauseMenu = Make("Pause menu", canvas.transform, false);
        panels.settingsMenu = Make("Settings", canvas.transform, false);
        panels.quitPanel = Make("Quit panel", canvas.transform, false);
        panels.deleteMenu = Make("Delete progress", canvas.transform, false);
        panels.unlockMenu = Make("Unlock", canvas.transform, false);
        panels.revertMenu = Make("Revert", canvas.transform, false);
        panels.credits = Make("Credits", canvas.transform, false);
        pause.SetActive(true);

        // These come after the panel manager, because Volume parents its sliders under
        // panels.settingsMenu.
        music = Volume("Music volume", false);
        effects = Volume("Effects volume", true);
        var qualityObject = Scenes.Make("Quality", panels.settingsMenu.transform);
        var qualitySlider = qualityObject.AddComponent<Slider>();
        // A maximum of 5 gives six slider steps, 0 to 5, one for each name in settingNames.
        qualitySlider.maxValue = 5;
        qualitySlider.handleRect = (RectTransform)new GameObject("Handle", typeof(RectTransform)).transform;
        qualitySlider.handleRect.SetParent(qualityObject.transform);
        quality = qualityObject.AddComponent<SettingsController>();
        quality.settingNamePanel = Make("Quality name", qualityObject.transform);
        Make("Quality text", quality.settingNamePanel.transform).AddComponent<Text>();
        quality.settingNames = new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        qualityObject.SetActive(true);

        var resolutionObject = Scenes.Make("Resolution", panels.settingsMenu.transform);
        var toggle = Make("Full screen", resolutionObject.transform).AddComponent<Toggle>();
        var dropdown = Make("Resolutions", resolutionObject.transform).AddComponent<Dropdown>();
        resolution = resolutionObject.AddComponent<ScreenResolutionController>();
        resolution.fullscreenToggle = toggle;
        resolution.resolutionDropdown = dropdown;
        resolution.revertPanel = panels.revertMenu;
        resolution.resolutionOptions = new List<ScreenResolutionController.FakeResolution>
        {
            new ScreenResolutionController.FakeResolution(1280, 720),
            new ScreenResolutionController.FakeResolution(1920, 1080),
        };
        // Dropdown and toggle changes go straight to the resolution controller. The revert button
        // calls SetResolution(false) and toggles the revert panel.
        dropdown.onValueChanged.AddListener(resolution.OnSetResolution);
        toggle.onValueChanged.AddListener(resolution.OnToggleFullscreen);
        var revert = Scenes.UIButton("Revert resolution", panels.revertMenu.transform);
        revert.onClick.AddListener(() => resolution.SetResolution(false));
        revert.gameObject.AddComponent<ToggleActiveButton>().toToggleObject = new[] { panels.revertMenu };
        resolutionObject.SetActive(true);

        var unlockObject = Scenes.Make("Skip tutorials", canvas.transform);
        unlock = unlockObject.AddComponent<UnlockPuzzle>();
        unlock.threeSequence = unlock.threeSequenceFake = sequences;
        unlockObject.SetActive(true);

        tutorialPanel = Scenes.Make("Tutorial panel", canvas.transform);
        tutorialPanel.AddComponent<SequenceStatPanel>();
        Scenes.UIButton("Start tutorial", tutorialPanel.transform);
        tutorialPanel.SetActive(true);
        var tutorialObject = Scenes.Make("Tutorial 1", canvas.transform);
        tutorialButton = tutorialObject.AddComponent<TutorialButton>();
        tutorialButton.tutorialPanel = tutorialPanel;
        // The button is given build index 5 and the texts shown on the tutorial panel.
        tutorialButton.levelToLoad = 5;
        tutorialButton.screenText = Make("Tutorial text", tutorialPanel.transform).AddComponent<Text>();
        tutorialButton.screenTextSecondary = Make("Tutorial text 2", tutorialPanel.transform).AddComponent<Text>();
        tutorialButton.panelText = "The HUD";
        tutorialButton.panelTextSecondary = "Learn the buttons";
        tutorialObject.SetActive(true);
        var tutorialObject2 = Scenes.UIButton("Tutorial 2", canvas.transform).gameObject;
        // The object is deactivated before TutorialButton2 is added, so tutToLoad is set before
        // its start-up runs.
        tutorialObject2.SetActive(false);
        tutorialButton2 = tutorialObject2.AddComponent<TutorialButton2>();
        tutorialButton2.tutToLoad = 6;
        tutorialObject2.SetActive(true);
    }

    /// <summary>
    /// Makes a 0 to 5 slider under the settings menu whose changes call SetVolume. The slider's
    /// value is not passed to it.
    /// </summary>
    VolumeController Volume(string name, bool effectsVolume)
    {
        var go = Scenes.Make(name, panels.settingsMenu.transform);
        var slider = go.AddComponent<Slider>();
        slider.maxValue = 5;
        var volume = go.AddComponent<VolumeController>();
        volume.effectsVolume = effectsVolume;
        slider.onValueChanged.AddListener(v => volume.SetVolume());
        go.SetActive(true);
        return volume;
    }
}
