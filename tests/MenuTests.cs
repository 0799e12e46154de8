/*
 * Drives the main menu through a simulated engine. Each test boots the game and reaches the menu,
 * acts through simulated keys, touches, pointer events, clicks and elapsed time, then checks
 * camera placement, panels, audio sources, save data and the active scene index. State carries
 * between steps only through statics such as SaveLoad, GameManager.instance and
 * SoundManager.instance. That is why several tests seed or reload save data before the menu loads,
 * and every test ends by checking that no script reported an error.
 */
using System.IO;
using System.Linq;
using ExtendedEvents;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Re-read on every access, so after the menu scene is loaded again it refers to the new scene,
    /// not the one the test started with.
    /// </summary>
    MenuScene scene => MenuScene.Current;

    public MenuTests()
    {
        EngineHost.RegisterScene(Example.Scenes.MainMenu, MenuScene.Build);
        // Registers empty builders for build indices 2 through 8 (the loop stops before 9); the
        // tests only check that loads reach indices such as 3 and 7, so those scenes need no
        // content.
        for (int i = 2; i < 9; i++) EngineHost.RegisterScene(i, () => { });
    }

    /// <summary>The game starts and the splash loads the menu.</summary>
    void StartAtMenu()
    {
        // Windowed 1920x1080 is the starting resolution that the settings test later expects
        // Revert resolution to restore.
        Screen.SetResolution(1920, 1080, false);
        Boot();
        SceneManager.LoadScene(Example.Scenes.MainMenu);
        // Two frames let the loaded menu build before tests read its members through
        // MenuScene.Current.
        EngineHost.Frames(2);
    }

    /// <summary>
    /// Build index of whichever scene is active, compared against the indices registered in the
    /// constructor.
    /// </summary>
    static int ActiveScene => SceneManager.GetActiveScene().buildIndex;

    [Fact]
    public void SplashFadesPlaysTheStartSoundAndLoadsTheMenu()
    {
        Boot();
        // Builds a splash by hand: a fully opaque black Image with a Fade, under a
        // SplashController that holds the start sound. Both objects are activated last, once the
        // controller's fields are set.
        var splash = Example.Scenes.Make("Splash");
        var screen = Example.Scenes.Make("Black screen", splash.transform);
        screen.AddComponent<Image>().color = new Color(0, 0, 0, 1);
        var controller = splash.AddComponent<SplashController>();
        controller.blackScreen = screen.AddComponent<Fade>();
        controller.startSound = new AudioClip("Start", 1);
        screen.SetActive(true);
        splash.SetActive(true);

        // The timeline is checked in steps. At 0.7 s the black screen is fully transparent and the
        // start sound sits on the effects source; at 4.2 s scene 0 is still active; by 5.4 s the
        // main menu has loaded.
        EngineHost.Seconds(.7f);
        Assert.Equal(0, screen.GetComponent<Image>().color.a);
        Assert.Same(controller.startSound, SoundManager.instance.efxSource.clip);
        EngineHost.Seconds(3.5f);
        Assert.Equal(0, ActiveScene);
        EngineHost.Seconds(1.2f);
        Assert.Equal(Example.Scenes.MainMenu, ActiveScene);
        Assert.NotNull(scene.menu);
        NoScriptErrors();
    }

    [Fact]
    public void MenuCameraMovesBetweenLevelSelectContainersAndSequenceSelect()
    {
        StartAtMenu();
        var cam = scene.camera.transform;
        var aberration = scene.camera.GetComponent<VignetteAndChromaticAberration>();
        // After 3 s on the menu, the menu music plays, the chromatic aberration lies in its idle
        // range of -18 to -9.2, and the swipe hint is visible.
        EngineHost.Seconds(3f);
        Assert.Same(scene.menu.menuMusic, SoundManager.instance.musicSource.clip);
        Assert.InRange(aberration.chromaticAberration, -18f, -9.2f);
        Assert.True(scene.menu.swipeTut.activeSelf);

        // Entering level select moves the camera to (10,-5,-10) and sets the aberration to -9.1
        // within 1.5 s.
        scene.menu.OnLevelSelect();
        EngineHost.Seconds(1.5f);
        Assert.Equal(new Vector3(10, -5, -10), cam.position);
        Assert.Equal(-9.1f, aberration.chromaticAberration, 3);
        // Each press gets 1.1 s to settle. The camera steps 10 units per container and is clamped
        // at both ends: from x 10, Left gives 0 and a second Left stays at 0, then Right gives 10,
        // 20, 30, and a fourth Right stays at 30.
        foreach (var (button, x) in new[] { ("Left", 0), ("Left", 0), ("Right", 10), ("Right", 20), ("Right", 30), ("Right", 30) })
        {
            Input.PressButton(button);
            EngineHost.Seconds(1.1f);
            Assert.Equal(x, cam.position.x, 3);
        }

        // A touch that begins at (500,300) and ends one frame later at (700,310) is a rightward
        // swipe, and it moves the camera one container left, from 30 to 20. touchSupported is set
        // back to false afterwards.
        Input.touchSupported = true;
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(500, 300) });
        EngineHost.Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(700, 310) });
        EngineHost.Seconds(1.1f);
        Assert.Equal(20, cam.position.x, 3);
        Input.touchSupported = false;

        // Up lifts the camera to sequence select at (20,5,-6) and takes on the target's rotation.
        // Down brings it back to (20,-5,-10) with no x rotation, and the x reached by the swipe is
        // kept both ways.
        Input.PressButton("Up");
        EngineHost.Seconds(1.5f);
        Assert.Equal(new Vector3(20, 5, -6), cam.position);
        Assert.Equal(scene.menu.SequenceSelectTarget.rotation.x, cam.rotation.x, 4);
        Input.PressButton("Down");
        EngineHost.Seconds(1.5f);
        Assert.Equal(new Vector3(20, -5, -10), cam.position);
        Assert.Equal(0, cam.rotation.x, 4);

        // Loading sequence 2 of dimension 3 and then returning to the menu places the camera
        // straight at (10,5,-6). Focused level index is 1 and the menu stays inside level select.
        var sequence = new Sequence { dimensions = 3, sequenceNumber = 2 };
        GameManager.instance.LoadSequenceIntoScene(sequence);
        EngineHost.Frame();
        GameManager.LoadLevel(0);
        EngineHost.Frames(2);
        Assert.Equal(new Vector3(10, 5, -6), scene.camera.transform.position);
        Assert.Equal(1, scene.menu.focusedLevelIndex);
        Assert.True(scene.menu.m_InLevelSelect);
        NoScriptErrors();
    }

    /// <summary>
    /// Sets the stars of every saved dimension-3 puzzle with sequence number 6 or below, then
    /// saves, so the next menu load or re-enable reads the new totals.
    /// </summary>
    static void CompleteDimensionThree(int stars)
    {
        foreach (var info in SaveLoad.puzzleInfo.Where(p => p.dimensions == 3 && p.sequenceNumber <= 6))
            info.currentStars = stars;
        SaveLoad.Save();
    }

    [Fact]
    public void SequenceSelectUnlocksFromTheSaveShowsStatsLoadsAndRelocksOnReset()
    {
        // The second dimension is unlocked before any stars are set. One star per puzzle is not
        // enough to activate the third sequence button after 5 s.
        Boot();
        GameManager.instance.unlockedDimensions[1] = true;
        CompleteDimensionThree(1);
        SceneManager.LoadScene(Example.Scenes.MainMenu);
        EngineHost.Frames(2);
        var buttons = scene.sequences.sequenceSelectButtons;
        EngineHost.Seconds(5f);
        Assert.False(buttons[2].activated);
        // Shown again after more stars were won, the sliders fill anew.
        scene.sequences.gameObject.SetActive(false);
        CompleteDimensionThree(3);
        scene.sequences.gameObject.SetActive(true);
        EngineHost.Seconds(5f);
        // With three stars everywhere, every sequence button activates, the third dimension
        // unlocks, the bonus object appears and every progress slider is full.
        Assert.All(buttons, b => Assert.True(b.activated));
        Assert.True(GameManager.instance.unlockedDimensions[2]);
        Assert.True(scene.bonus.activeSelf);
        Assert.All(scene.sequences.sequenceProgressSliders, s => Assert.Equal(1, s.progressSlider.normalizedValue));

        // Holding the slider that ends at sequence 1 shows its requirement, here 5 of 5 complete,
        // in a box that closes again when the pointer lifts.
        var slider = scene.sequences.sequenceProgressSliders.First(s => s.endSequence == 1);
        EngineHost.PointerDown(slider.gameObject, new Vector2(100, 100));
        Assert.Equal("Complete 5/5", scene.requirementText.text);
        Assert.True(scene.requirementText.transform.parent.gameObject.activeSelf);
        EngineHost.PointerUp(slider.gameObject);
        Assert.False(scene.requirementText.transform.parent.gameObject.activeSelf);

        // The first button's stats count its five puzzles at three stars each, giving 15/15, with
        // no lock shown. The panel's button then loads scene 3 with sequence number 1 as the
        // current sequence.
        EngineHost.PointerDown(buttons[0].gameObject, new Vector2(200, 200));
        var text = scene.statPanel.GetComponentsInChildren<Text>(true);
        Assert.Equal("Completed: 5", text[0].text);
        Assert.Equal("Stars: 15/15", text[1].text);
        Assert.True(scene.statPanel.gameObject.activeSelf);
        Assert.False(scene.statPanel.lockImage.activeSelf);
        EngineHost.Click(scene.statPanel.button.gameObject);
        EngineHost.Seconds(1.1f);
        Assert.Equal(3, ActiveScene);
        Assert.Equal(1, GameManager.instance.currentSequence.sequenceNumber);

        // Back from the sequence, a reset clears the sliders and relocks what they unlocked.
        SceneManager.LoadScene(Example.Scenes.MainMenu);
        EngineHost.Seconds(5f);
        // The button list is read again from the reloaded menu.
        buttons = scene.sequences.sequenceSelectButtons;
        // ResetSaveData returns the progress sliders to 0 and leaves only the first sequence
        // button active. It also locks the third dimension again and hides the bonus.
        scene.menu.ResetSaveData();
        EngineHost.Seconds(5f);
        Assert.All(scene.sequences.sequenceProgressSliders, s => Assert.Equal(0, s.progressSlider.value));
        Assert.True(buttons[0].activated);
        Assert.All(buttons.Skip(1), b => Assert.False(b.activated));
        Assert.False(GameManager.instance.unlockedDimensions[2]);
        Assert.False(scene.bonus.activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void TutorialButtonsLoadTheirScenesAndSkippingUnlocksTheDimension()
    {
        // Touch is switched on before the menu starts, and the swipe hint built afterwards picks
        // its touch sprite.
        Input.touchSupported = true;
        StartAtMenu();
        var selectorObject = Example.Scenes.Make("Swipe hint");
        var selector = selectorObject.AddComponent<SwipeTutorialSelector>();
        selector.touchImage = new Sprite();
        selector.keyboardImage = new Sprite();
        selectorObject.AddComponent<Image>();
        selectorObject.SetActive(true);
        Assert.Same(selector.touchImage, selector.activeImage.sprite);

        Assert.False(scene.sequences.sequenceSelectButtons[0].activated);
        // UnlockThreeDimensions activates the first sequence button at once and saves all three
        // tutorial flags, which reloading the player data confirms.
        scene.unlock.UnlockThreeDimensions();
        Assert.True(scene.sequences.sequenceSelectButtons[0].activated);
        SaveLoad.LoadPlayerData();
        Assert.True(SaveLoad.playerData.firstTut && SaveLoad.playerData.mainTut && SaveLoad.playerData.resetTut);

        // A second tutorial button shares the menu's panel and its two texts but loads level 6
        // under its own panel text. The shared panel therefore shows whichever button was pressed
        // last.
        var other = Example.Scenes.Make("Tutorial 3", scene.tutorialPanel.transform.parent).AddComponent<TutorialButton>();
        other.tutorialPanel = scene.tutorialPanel;
        other.levelToLoad = 6;
        other.screenText = scene.tutorialButton.screenText;
        other.screenTextSecondary = scene.tutorialButton.screenTextSecondary;
        other.panelText = "Moving boxes";
        other.gameObject.SetActive(true);
        // Pressing the menu's tutorial button opens the panel titled "The HUD", and releasing it
        // closes the panel within 1.3 s. The other button then reopens it as "Moving boxes", and
        // the panel's own Button loads scene 7.
        EngineHost.PointerDown(scene.tutorialButton.gameObject, new Vector2(300, 300));
        Assert.True(scene.tutorialPanel.activeSelf);
        Assert.Equal("The HUD", scene.tutorialButton.screenText.text);
        EngineHost.PointerUp(scene.tutorialButton.gameObject);
        EngineHost.Seconds(1.3f);
        Assert.False(scene.tutorialPanel.activeSelf);
        EngineHost.PointerDown(other.gameObject, new Vector2(300, 300));
        Assert.True(scene.tutorialPanel.activeSelf);
        Assert.Equal("Moving boxes", other.screenText.text);
        EngineHost.Click(scene.tutorialPanel.GetComponentInChildren<Button>().gameObject);
        EngineHost.Seconds(1.1f);
        Assert.Equal(7, ActiveScene);

        // Back on the menu, the second tutorial button leads to the same scene 7.
        GameManager.LoadLevel(0);
        EngineHost.Frames(2);
        EngineHost.Click(scene.tutorialButton2.gameObject);
        EngineHost.Seconds(1.1f);
        Assert.Equal(7, ActiveScene);
        NoScriptErrors();
    }

    [Fact]
    public void EscapeOpensAndClosesThePanelsWithTheBlur()
    {
        StartAtMenu();
        var depth = scene.camera.GetComponent<DepthOfField>();
        // Escape opens the quit panel and turns on depth of field with focal size 1.2 within 0.3
        // s. A second Escape closes the panel and turns the blur off.
        Input.PressKey(KeyCode.Escape);
        EngineHost.Seconds(.3f);
        Assert.True(scene.panels.quitPanel.activeSelf);
        Assert.True(depth.enabled);
        Assert.Equal(1.2f, depth.focalSize);
        Input.PressKey(KeyCode.Escape);
        EngineHost.Seconds(.3f);
        Assert.False(scene.panels.quitPanel.activeSelf);
        Assert.False(depth.enabled);

        // With settings open on top of pause, each Escape closes one panel: settings first, then
        // pause.
        scene.panels.pauseMenu.SetActive(true);
        scene.panels.settingsMenu.SetActive(true);
        Input.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.False(scene.panels.settingsMenu.activeSelf);
        Assert.True(scene.panels.pauseMenu.activeSelf);
        Input.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.False(scene.panels.pauseMenu.activeSelf);

        // A button carrying a ToggleActiveButton that targets the credits panel shows the credits
        // on click.
        var toggler = Example.Scenes.UIButton("Credits button", null);
        toggler.gameObject.AddComponent<ToggleActiveButton>().toToggleObject = new[] { scene.panels.credits };
        toggler.gameObject.SetActive(false);
        toggler.gameObject.SetActive(true);
        EngineHost.Click(toggler.gameObject);
        Assert.True(scene.panels.credits.activeSelf);

        // GetSoundManager plays single clips on the secondary effects source, not on the source
        // the splash's start sound uses.
        var sounds = Example.Scenes.Make("Sounds");
        var clip = new AudioClip("Click", 1);
        sounds.AddComponent<GetSoundManager>().PlaySingle(clip);
        Assert.Same(clip, SoundManager.instance.efxSecSource.clip);
        NoScriptErrors();
    }

    [Fact]
    public void EscapeInALevelTogglesTheQuitPanelAndKeepsTheBlurAtLevelSelect()
    {
        StartAtMenu();
        // The menu's panel object is turned off, so the Escape presses below go through the
        // HandleEscapePress built here.
        scene.panels.gameObject.SetActive(false);
        var handler = Example.Scenes.Make("Escape");
        var escape = handler.AddComponent<HandleEscapePress>();
        escape.quitPanel = scene.panels.quitPanel;
        escape.blurEffect = scene.camera.GetComponent<OnMenuOpenEffect>();
        handler.SetActive(true);
        var depth = scene.camera.GetComponent<DepthOfField>();

        Input.PressKey(KeyCode.Escape);
        EngineHost.Seconds(.3f);
        Assert.True(scene.panels.quitPanel.activeSelf);
        Assert.Equal(1.2f, depth.focalSize);
        Input.PressKey(KeyCode.Escape);
        EngineHost.Seconds(.3f);
        Assert.False(scene.panels.quitPanel.activeSelf);
        Assert.False(depth.enabled);

        // At level select, opening and closing the quit panel leaves depth of field on, unlike on
        // the main menu above.
        scene.menu.OnLevelSelect();
        Input.PressKey(KeyCode.Escape);
        EngineHost.Seconds(.3f);
        Input.PressKey(KeyCode.Escape);
        EngineHost.Seconds(.3f);
        Assert.False(scene.panels.quitPanel.activeSelf);
        Assert.True(depth.enabled);
        NoScriptErrors();
    }

    [Fact]
    public void SettingsSaveVolumesForTheNextStartSetQualityOnDragEndAndRevertResolution()
    {
        // A returning player: a level was played and saved before.
        SaveLoad.InitSaveFile();
        SaveLoad.playerData = new PlayerData(false, false, false, false, .4f, .4f);
        SaveLoad.Save();
        StartAtMenu();
        scene.panels.settingsMenu.SetActive(true);
        EngineHost.Frames(2);
        // Slider value 2 gives a music volume of 0.16 and value 4 gives an effects volume of 0.32,
        // both checked to four places.
        scene.music.GetComponent<Slider>().value = 2;
        scene.effects.GetComponent<Slider>().value = 4;
        Assert.Equal(.16f, SoundManager.instance.musicSource.volume, 4);
        Assert.Equal(.32f, SoundManager.instance.efxSource.volume, 4);

        var qualitySlider = scene.quality.GetComponent<Slider>();
        // Moving the quality slider alone leaves the level at 0. The new level 3 is applied only
        // when the drag ends, and its name tag then reads "Good".
        qualitySlider.value = 3;
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        EngineHost.EndDrag(qualitySlider.gameObject);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        scene.quality.SetNameTag();
        Assert.Equal("Good", scene.quality.m_SettingName.text);

        // The dropdown lists 1280x720 and 1920x1080. Picking 1280x720 applies it within a frame
        // and opens the revert menu; Revert resolution restores the 1920 width and the dropdown's
        // selection, then closes that menu.
        Assert.Equal(new[] { "1280x720", "1920x1080" }, scene.resolution.resolutionDropdown.options.Select(o => o.text));
        scene.resolution.resolutionDropdown.value = 0;
        EngineHost.Frame();
        Assert.Equal(1280, Screen.width);
        Assert.True(scene.panels.revertMenu.activeSelf);
        EngineHost.Click(GameObject.Find("Revert resolution"));
        EngineHost.Frame();
        Assert.Equal(1920, Screen.width);
        Assert.Equal("1920x1080", scene.resolution.resolutionDropdown.options[scene.resolution.resolutionDropdown.value].text);
        Assert.False(scene.panels.revertMenu.activeSelf);
        // The fullscreen toggle applies to the screen as soon as it is set.
        scene.resolution.fullscreenToggle.isOn = true;
        Assert.True(Screen.fullScreen);

        // A fresh engine boots from the Boot scene with the in-memory player record replaced. The
        // volumes it reports, 0.16 and 0.32, can therefore only come from saved data.
        EngineHost.Reset();
        EngineHost.RegisterScene(Example.Scenes.Boot, Example.Scenes.BuildBoot);
        SaveLoad.playerData = new PlayerData();
        Boot();
        EngineHost.Frame();
        Assert.Equal(.16f, SoundManager.instance.userMusicVolume, 4);
        Assert.Equal(.32f, SoundManager.instance.userSFXVolume, 4);
        NoScriptErrors();
    }
}
