/*
 * Runs the main menu camera as it moves between an opening view, a level select row of containers
 * and a sequence select view above them, driven by swipes or by the Left, Right, Up and Down
 * buttons. Awake caches the camera and its effects and subscribes to input-allowed messages. Start
 * works out tutorial and unlock state and runs the first-load intro; on a later scene load,
 * OnLevelWasLoaded restores the music and places the camera at sequence select. Update reads input
 * only while m_InLevelSelect is true, m_IsMoving is false and allowInput is set. OnLevelSelect and
 * the move coroutines raise m_IsMoving, and the two position tweens clear it when they arrive, so
 * a new move waits for the last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExtendedEvents;
using UnityStandardAssets.ImageEffects;

public class MainMenuScript : MonoBehaviour
{
    public GameObject mainCamera;
    /// <summary>
    /// Effects component on the camera, whose coroutines tween the aberration amount between its
    /// defaultAberration and levelSelectAberration values.
    /// </summary>
    private MainMenuEffectsControl m_Effects;
    /// <summary>
    /// Raised by OnLevelSelect and by each move coroutine, and lowered only when a position tween
    /// (MoveCameraToSelected or MoveCameraBetweenPosition) reaches its target; while it is set,
    /// Update drops all input, so a swipe made during a move is lost rather than queued.
    /// </summary>
    private bool m_IsMoving;
    public GameObject levelSelectLight;
    public GameObject levelSelectTarget;
    public Transform SequenceSelectTarget;
    public SequenceSelectManager threeSequence;
    public SequenceSelectManager threeSequenceFake;
    public GameObject tutorialPuzzleMenu;
    public GameObject sequencePuzzlePanel;
    public AudioClip menuMusic;
    public AudioClip cameraMoveUpEffect;
    public AudioClip cameraMoveSideEffect;
    public SoundManager soundManager;
    public Fade fadeCanvas;
    public Fade fadeCanvasTwo;
    public GameObject pauseMenuButton;
    public GameObject swipeTut;
    public Fade swipeTutorialImage;
    public CycleGlow SwipeGlow;
    public Fade swipeArrow;
    public CycleGlow[] tutorialButtons;
    private GameObject inFocusLevelObject;
    /// <summary>
    /// focusedLevelIndex indexes this list; on a scene return the index is dimensions - 2, so a
    /// sequence with 3 dimensions focuses containers[1].
    /// </summary>
    public List<GameObject> containers;
    /// <summary>
    /// Camera rotation at scene start, which BackToLevelSelect turns back to after the sequence
    /// select view has rotated the camera.
    /// </summary>
    private Quaternion m_CameraStartRotation;
    private Camera m_Camera;
    public EasingType fovChangeEaseType;
    /// <summary>
    /// Last portrait or landscape orientation that UpdateCameraFOV acted on; its default is
    /// DeviceOrientation.Unknown.
    /// </summary>
    private DeviceOrientation m_PreviousOrientation;
    public bool allowInput = true;
    public float startDelay = 0.5f;
    /// <summary>
    /// Callers change this before calling SelectNextLevel (focusedLevelIndex -= 1), and
    /// SelectNextLevel undoes the step when it leaves the container range, keeping the index within
    /// 0 to containers.Count - 1.
    /// </summary>
    public int focusedLevelIndex = 1;
    /// <summary>
    /// Screen position where the current touch began; it is -Vector2.one until a touch begins.
    /// </summary>
    public Vector2 touchOrigin = -Vector2.one;
    public float toLevelSelectDuration = 1.4f;
    public float switchContainerDuration = 1f;
    public EasingType toLevelSelectEaseType = EasingType.Quintic;
    private Easing.VectorEasingFunction easeFunct = Easing.VectorEaseInOut;
    public float toSequenceSelectDuration = 1.3f;
    public float toSequenceRotationDuration = 0.5f;
    /// <summary>
    /// Lets the sequence select rotation end before the position tween: with the defaults the
    /// rotation waits 1.3 - 0.5 - 0.1 = 0.7 s, runs for 0.5 s and finishes 0.1 s before the 1.3 s
    /// move.
    /// </summary>
    public float toSequenceOffset = 0.1f;
    public EasingType toSequenceSeleectEaseY = EasingType.Quadratic;
    public EasingType toSequenceSeleectEaseZ = EasingType.Quintic;
    public Easing.EasingFunction toSequenceSelectFunc = Easing.EaseInOutFloat;
    public float defaultFOV = 60f;
    public float portraitFOV = 91f;
    public float fovChangeDuration = 1f;
    /// <summary>
    /// Compared against the squared swipe length in screen pixels, so the default of 100 ignores
    /// swipes shorter than 10 pixels.
    /// </summary>
    public float dragTolerance = 100f;

    /// <summary>
    /// Public setter for the same flag the InputControlAllowedMessage handler writes; whichever
    /// runs last wins.
    /// </summary>
    public void AllowInput(bool t)
    {
        allowInput = t;
    }

    /// <summary>
    /// Set true by OnLevelSelect or on a scene return, and only Awake sets it false; it gates
    /// Update input and ends the aberration loop in OnStartGame.
    /// </summary>
    public bool m_InLevelSelect { get; private set; }

    void Awake()
    {
        SaveLoad.LoadPlayerData();
        // Captured before any move so that BackToLevelSelect can restore it.
        m_CameraStartRotation = mainCamera.transform.rotation;
        m_Camera = mainCamera.GetComponent<Camera>();
        m_Effects = mainCamera.GetComponent<MainMenuEffectsControl>();
        m_InLevelSelect = false;
        isChangingFOV = false;
        // Cached for PlaySound; the other methods go through SoundManager.instance directly.
        soundManager = SoundManager.instance;
        
        // Lets other objects switch allowInput by posting InputControlAllowedMessage, e.g.
        // MenuManager posts true when the pause menu closes.
        EventManager.RegisterListener<InputControlAllowedMessage>(AllowInput);
    }

    // Use this for initialization
    void Start()
    {
        // The second dimension unlocks once the first, main and reset tutorials are all complete;
        // if it is already unlocked, this block is skipped and swipeTut is left as it is.
        if (!GameManager.instance.unlockedDimensions[1])
        {
            GameManager.instance.unlockedDimensions[1] = GameManager.instance.hasCompletedFirstTut && GameManager.instance.hasCompletedMainTut && GameManager.instance.hasCompletedResetTut;
            if (GameManager.instance.unlockedDimensions[1])
            {
                // The real and the fake sequence managers both refresh, so their buttons reflect
                // the unlock.
                threeSequence.UpdateButtonActivation();
                threeSequenceFake.UpdateButtonActivation();

                if (swipeTut.activeSelf)
                {
                    //they've completed the other tutorials, but are just not active.
                    swipeTut.SetActive(false);
                }
                //one of the tutorials hasnt been done yet.
            }
            else
            {
                // The unlock is still pending, so the swipe tutorial is shown.
                swipeTut.SetActive(true);
            }
        }

        // tutorialButtons holds two glows per tutorial, at i and i + 3 (first 0 and 3, main 1 and
        // 4, reset 2 and 5), so it needs at least six entries; each unfinished tutorial starts
        // both of its glows.
        if (!GameManager.instance.hasCompletedFirstTut)
        {
            tutorialButtons[0].StartCycle(-1);
            tutorialButtons[3].StartCycle(-1);
        }

        if (!GameManager.instance.hasCompletedMainTut)
        {
            tutorialButtons[1].StartCycle(-1);
            tutorialButtons[4].StartCycle(-1);

        }

        if (!GameManager.instance.hasCompletedResetTut)
        {
            tutorialButtons[2].StartCycle(-1);
            tutorialButtons[5].StartCycle(-1);

        }

        StartCoroutine(OnStartGame());
    }

    /// <summary>
    /// Runs on the first load only: it starts and fades the menu music, waits startDelay, waits for
    /// fadeCanvasTwo's fade, then pulses the aberration to levelSelectAberration and back (1.9 s
    /// each, then a 0.9 s pause, 4.7 s per cycle). m_InLevelSelect is tested only between cycles,
    /// but OnLevelSelect calls StopAllCoroutines, which ends the loop at once.
    /// </summary>
    private IEnumerator OnStartGame()
    {
        if (!GameManager.instance.isFirstLoad) yield break;

        SoundManager.instance.PlaySong(menuMusic);
        SoundManager.instance.FadeMusic(3);

        yield return new WaitForSeconds(startDelay);
        yield return StartCoroutine(fadeCanvasTwo.FadeIn());

        while (!m_InLevelSelect)
        {
            yield return StartCoroutine(m_Effects.InterpolateAberration(1.9f, m_Effects.levelSelectAberration));
            yield return StartCoroutine(m_Effects.InterpolateAberration(1.9f, m_Effects.defaultAberration));
            yield return new WaitForSeconds(0.9f);
        }
    }

    /// <summary>
    /// On a later scene load, music and fade are restored in OnLoadLevel, and the camera is placed
    /// straight at the sequence select view above the last played sequence's container, with no
    /// tween.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        level--;

        // On the first load, Start's OnStartGame handles the music and fades instead.
        if (GameManager.instance.isFirstLoad) return;
        StartCoroutine(OnLoadLevel(level));
        
        if (!GameManager.instance.isFirstLoad)
        {
            // pauseMenuButton is shown only when returning to this scene.
            pauseMenuButton.SetActive(true);

            // next section decides to go to the last played sequence, or the sequence specified by the unlocked dimension.
            // this means that if a dimension is not yet unlocked, the camera will remain focused on the previously played sequence.
            if (GameManager.instance.currentSequence != new Sequence())
            {
                // focus the actual scene for that dimension
                mainCamera.transform.position = new Vector3(containers[GameManager.instance.currentSequence.dimensions - 2].transform.position.x,
                    SequenceSelectTarget.position.y, SequenceSelectTarget.position.z);
                
                //update the focused index for future moving
                focusedLevelIndex = (GameManager.instance.currentSequence.dimensions - 2);

                //update the text
                SelectNextLevel(focusedLevelIndex);
            }
            else // the current sequence is the default constructor.
            {
                //focus for the highest dimension
                mainCamera.transform.position = new Vector3(containers[0].transform.position.x,
                    SequenceSelectTarget.position.y, SequenceSelectTarget.position.z);

                //update the index
                focusedLevelIndex = 0;

                //update the overlay
                SelectNextLevel(focusedLevelIndex);

                //update the gamemanager's sequence.
                GameManager.instance.currentSequence = new Sequence();
            }

            // The camera takes its x from containers[dimensions - 2] (a 4-dimension sequence uses
            // containers[2]) and its y, z and rotation from SequenceSelectTarget; SelectNextLevel
            // also starts a zero-length sideways tween to the same x, which plays the side sound
            // and holds m_IsMoving for switchContainerDuration.
            mainCamera.transform.rotation = SequenceSelectTarget.rotation;

            // Marking level select here lets Update accept swipes once that zero-length tween
            // clears m_IsMoving.
            m_InLevelSelect = true;
        }
    }

    /// <summary>
    /// Restarts the menu music only if it is nearly silent (volume below 0.01) or another clip is
    /// loaded, so menu music that is already playing carries on; then it waits startDelay and waits
    /// for fadeCanvas's fade.
    /// </summary>
    private IEnumerator OnLoadLevel(int level)
    {
        if (SoundManager.instance.musicSource.volume < .01f || SoundManager.instance.musicSource.clip != menuMusic)
        {
            SoundManager.instance.PlaySong(menuMusic);
            SoundManager.instance.FadeMusic(3);
        }
        
        yield return new WaitForSeconds(startDelay);
        
        yield return StartCoroutine(fadeCanvas.FadeIn()); //fade in the back of the level.
        yield return null;
    }

    private void AllowInput(InputControlAllowedMessage message)
    {
        allowInput = message.allowControl;
    }

    void Update()
    {
        #region Input Checking

        // Input is read only at level select, with no move running and with input allowed; all
        // three must hold.
        if (!(m_InLevelSelect && !m_IsMoving && allowInput))
            return;

        if (Input.touchSupported && Input.touchCount > 0)
        {
            // Only the first touch is tracked; a swipe is the vector from its Began position to
            // its Ended position, read when the touch ends.
            Touch theTouch = Input.touches[0];
            if (theTouch.phase == TouchPhase.Began)
            {
                touchOrigin = theTouch.position;
            }
            else if (theTouch.phase == TouchPhase.Ended)
            {
                //end of the touch
                Vector2 touchEnd = theTouch.position;
                Vector2 touchLength = touchEnd - touchOrigin;

                // Squared length check: a (6, 8) swipe gives 100 and is handled, while a (6, 7)
                // swipe gives 85 and is dropped.
                if (Vector2.SqrMagnitude(touchLength) < dragTolerance)
                    return;

                // Any accepted swipe starts FadeSwipeImage, which deactivates the swipe tutorial
                // after one second.
                if (swipeTut.activeSelf)
                {
                    Debug.Log("Called in update");
                    StartCoroutine(FadeSwipeImage(1));
                }

                // The larger axis decides the swipe; a mostly horizontal swipe made while the
                // camera is at or above y = 0 falls through to the vertical branch, where only the
                // sign of touchY counts.
                float touchX = touchLength.x;
                float touchY = touchLength.y;

                //horizontal swipe, only handled while the camera is at the level select
                if (Mathf.Abs(touchX) > Mathf.Abs(touchY) && mainCamera.transform.position.y < 0)
                {
                    // A rightward swipe (positive x) steps to the lower index and a leftward swipe
                    // to the higher one.
                    if (touchX > 0)
                    {
                        //same as input left
                        SelectNextLevel(focusedLevelIndex -= 1);
                    }
                    else
                    {
                        //same as input right
                        SelectNextLevel(focusedLevelIndex += 1);
                    }
                }
                else
                {
                    //handled as a vertical swipe

                    if (touchY > 0)
                    {
                        //move back to lvl select
                        if (m_Camera.transform.position.y < levelSelectTarget.transform.position.y + 1)
                            return;
                        // An upward swipe made within 1 unit of levelSelectTarget's height has
                        // already returned above.
                        StartCoroutine(BackToLevelSelect());
                    }
                    else
                    {
                        //else we want to move upwards, try to move to sequence select
                        StartCoroutine(MoveCameraToSequenceSelect(SequenceSelectTarget));
                    }

                }
            }
        }
        else
        {
            // The button path is used when touch is unsupported or no finger is down; Left and
            // Right step between containers only below y = 0, while Up and Down also tween the
            // aberration over 1 s, to the default for sequence select and to levelSelectAberration
            // for level select.
            if (Input.GetButtonDown("Left") && mainCamera.transform.position.y < 0)
                SelectNextLevel(focusedLevelIndex -= 1);
            else if (Input.GetButtonDown("Right") && mainCamera.transform.position.y < 0)
                SelectNextLevel(focusedLevelIndex += 1);
            else if (Input.GetButtonDown("Up"))
            {
                if (swipeTut.activeSelf)
                {
                    if (swipeTutorialImage.blackScreen.color.a > float.Epsilon)
                    {
                        StartCoroutine(FadeSwipeImage(1f));
                    }
                }
                
                StartCoroutine(m_Effects.InterpolateAberration(1, m_Effects.defaultAberration));
                StartCoroutine(MoveCameraToSequenceSelect(SequenceSelectTarget));
            }
            else if (Input.GetButtonDown("Down"))
            {
                if (m_Camera.transform.position.y < levelSelectTarget.transform.position.y + 1)
                    return;
                StartCoroutine(m_Effects.InterpolateAberration(1, m_Effects.levelSelectAberration));
                StartCoroutine(BackToLevelSelect());
            }
        }
        #endregion Input Checking
    }

    /// <summary>
    /// Hides the glow, starts the arrow and image fades together over dur, waits only for the
    /// image's fade, then deactivates swipeTut.
    /// </summary>
    public IEnumerator FadeSwipeImage(float dur)
    {
        SwipeGlow.gameObject.SetActive(false);
        StartCoroutine(swipeArrow.FadeIn(dur));
        yield return StartCoroutine(swipeTutorialImage.FadeIn(dur));
        swipeTut.SetActive(false);
    }

    /// <summary>
    /// True while ChangeCameraFOV animates; while it is set, UpdateCameraFOV leaves the FOV alone
    /// and new ChangeCameraFOV calls exit at once.
    /// </summary>
    public bool isChangingFOV { get; private set; }

    /// <summary>
    /// Maps Input.deviceOrientation to a one-bit mask, 1 &lt;&lt; value, with Unity's Unknown 0,
    /// Portrait 1, PortraitUpsideDown 2, LandscapeLeft 3 and LandscapeRight 4; FaceUp and FaceDown
    /// (32 and 64) match neither branch, so lying flat keeps the last FOV.
    /// </summary>
    void UpdateCameraFOV()
    {
        
        //wasnt able to compare to Landspecific like a real coder, because unity decides its value.
        var deviceMask = 1 << (int)Input.deviceOrientation;
        
        //if its corelated with a previous valid value (without this, when oriented in the middle of portrait
        //and landscape, the fov would keep adjusting.
        if ((deviceMask & ( 1 /*unknown*/ | 1 << (int)m_PreviousOrientation)) != 0)  
            return;
        
        // Example: turning from Portrait to LandscapeLeft gives mask 8, and 8 & (1 | 2) is 0, so
        // the landscape branch sets defaultFOV; a later LandscapeLeft frame then returns early.
        if ((deviceMask & (2 /*portrait*/ | 4 /*upsidedown*/)) != 0)
        {
            // The orientation is recorded even when the camera is not above y = 0 and the portrait
            // FOV is not applied, so a later move up does not apply it until the orientation
            // changes again.
            m_PreviousOrientation = Input.deviceOrientation;
            if (m_Camera.fieldOfView != portraitFOV)
            {
                if(mainCamera.transform.position.y > 0 && isChangingFOV != true)
                    m_Camera.fieldOfView = portraitFOV;
            }
        }
        else if ((deviceMask & (8 /*landscapeleft*/ | 16 /*landscaperight*/)) != 0)
        {
            m_PreviousOrientation = Input.deviceOrientation;
            if (m_Camera.fieldOfView != defaultFOV && isChangingFOV != true)
            {
                m_Camera.fieldOfView = defaultFOV;
            }
        }
    }

    #region MovementMethods
    
    /// <summary>
    /// Out-of-range indices undo the caller's step on focusedLevelIndex and return; e.g. with 3
    /// containers at index 2, Right gives 3, which is reset to 2. Otherwise the method moves the
    /// level select light and tweens the camera sideways to the container's x, keeping y and z.
    /// </summary>
    private void SelectNextLevel(int levelContainerIndex)
    {
        if (levelContainerIndex < 0)
        {
            focusedLevelIndex++;
            return;
        }
        if (levelContainerIndex >= containers.Count)
        {
            focusedLevelIndex--;
            return;
        }

        inFocusLevelObject = containers[levelContainerIndex];

        // While the swipe tutorial shows and its image alpha is above 0.5, index 0 triggers
        // DoArrowChange, and other indices trigger DoArrowChangeReverse only when the arrow's z
        // rotation is nonzero.
        if (swipeTut.activeSelf)
        {
            if (swipeTutorialImage.blackScreen.color.a > .5 && focusedLevelIndex == 0)
            {
                swipeTutorialImage.GetComponentInChildren<Animator>().SetTrigger("DoArrowChange");
            }
            else if (swipeTutorialImage.blackScreen.color.a > .5)
            {
                if (swipeArrow.transform.rotation.eulerAngles.z < -float.Epsilon || swipeArrow.transform.rotation.eulerAngles.z > float.Epsilon)
                {
                    swipeTutorialImage.GetComponentInChildren<Animator>().SetTrigger("DoArrowChangeReverse");
                }
            }
        }


        levelSelectLight.transform.position = new Vector3(inFocusLevelObject.transform.position.x,
            levelSelectLight.transform.position.y, levelSelectLight.transform.position.z);

        Vector3 target = new Vector3(inFocusLevelObject.transform.position.x, mainCamera.transform.position.y, mainCamera.transform.position.z);
        StartCoroutine(MoveCameraToSelected(target, switchContainerDuration));
    }

    //when moving the camera, return a coroutine that interpolates the current pos to a new endpos, for swiping, use touch deltaposition to see which direction
    public void OnLevelSelect()
    {
        // Set here as well as in the tween: StopAllCoroutines ends every coroutine on this object,
        // including the aberration loop and any half-done move, and the new tween clears the flag
        // when it arrives.
        m_IsMoving = true;
        StopAllCoroutines();
        m_Effects.DefaultInterpolateAberration(1f);
        StartCoroutine(MoveCameraToSelected(levelSelectTarget.transform.position, toLevelSelectDuration));
        // focusedLevelIndex (default 1) must be a valid index into containers.
        inFocusLevelObject = containers[focusedLevelIndex];

        // Once the second dimension is unlocked, the swipe tutorial is hidden; otherwise a visible
        // tutorial has its image and arrow passed to FadeScreen(-2), and its glow starts when the
        // camera arrives.
        if (GameManager.instance.unlockedDimensions[1])
        {
            if (swipeTut.activeSelf)
            {
                swipeTut.SetActive(false);
            }
        }
        else
        {
            if (swipeTut.activeSelf)
            {
                swipeTutorialImage.FadeScreen(-2);
                swipeArrow.FadeScreen(-2);

                StartCoroutine(WaitToGlow(toLevelSelectDuration));
            }
        }
        // Set at once although the camera is still moving; m_IsMoving keeps Update idle until the
        // tween ends.
        m_InLevelSelect = true;
    }

    private IEnumerator WaitToGlow(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        SwipeGlow.StartCycle(-1); //while the scene loads
    }

    /// <summary>
    /// t advances by deltaTime / duration each frame, so 1.4 s at 60 fps takes about 84 frames, and
    /// the final assignment snaps to the exact target. The ease type is toLevelSelectEaseType for
    /// every caller.
    /// </summary>
    public IEnumerator MoveCameraToSelected(Vector3 target, float duration)
    {
        float t = 0;
        float rate = 1 / duration;

        Vector3 startPosition = mainCamera.transform.position;
        m_IsMoving = true;

        //play sideways movement effect
        SoundManager.instance.PlaySingle(cameraMoveSideEffect,1);

        while (t < 1)
        {
            mainCamera.transform.position = Easing.InterpolateVector(startPosition, target, t, toLevelSelectEaseType, easeFunct);
            t += rate * Time.deltaTime;
            yield return null;
        }

        mainCamera.transform.position = target;
        m_IsMoving = false;
        yield return null;
    }

    /// <summary>
    /// Hides the tutorial puzzle menu and the sequence panel, starts the vertical tween back to
    /// levelSelectTarget's y and z (keeping x), waits one frame, then turns to the start rotation
    /// over toSequenceSelectDuration - 0.7, which is 0.6 s with the defaults, so the turn ends
    /// before the 1.3 s move.
    /// </summary>
    public IEnumerator BackToLevelSelect()
    {
        m_IsMoving = true;
        if (tutorialPuzzleMenu.activeSelf)
        {
            tutorialPuzzleMenu.SetActive(false);
        }

        if (sequencePuzzlePanel.activeSelf)
        {
            sequencePuzzlePanel.SetActive(false);
        }
        StartCoroutine(MoveCameraBetweenPosition(levelSelectTarget.transform.position));
        yield return null;

        StartCoroutine(SetCameraRotationOverTime(m_CameraStartRotation, toSequenceSelectDuration - .7f));
    }

    /// <summary>
    /// The position comes from targetTransform, but the rotation is always SequenceSelectTarget's,
    /// and it starts after the offset wait.
    /// </summary>
    public IEnumerator MoveCameraToSequenceSelect(Transform targetTransform)
    {
        m_IsMoving = true;

        StartCoroutine(MoveCameraBetweenPosition(targetTransform.position));

        yield return new WaitForSeconds(toSequenceSelectDuration - toSequenceRotationDuration - toSequenceOffset);

        StartCoroutine(SetCameraRotationOverTime(SequenceSelectTarget.rotation, toSequenceRotationDuration));
    }

    /// <summary>
    /// Keeps the camera's x and eases y and z separately, each with its own EasingType, over
    /// toSequenceSelectDuration, then snaps to the target and clears m_IsMoving without waiting for
    /// any rotation started alongside.
    /// </summary>
    public IEnumerator MoveCameraBetweenPosition(Vector3 selectPosition)
    {
        //play upward movement here
        SoundManager.instance.PlaySingle(cameraMoveUpEffect, 1f);
        float t = 0;
        float rate = 1 / toSequenceSelectDuration;

        Vector3 startPosition = mainCamera.transform.position;
        Vector3 target = new Vector3(mainCamera.transform.position.x, selectPosition.y,
            selectPosition.z);

        while (t < 1)
        {
            float tempY = Easing.InterpolateFloat(startPosition.y, target.y, t, toSequenceSeleectEaseY, toSequenceSelectFunc, 0, 2);
            float tempZ = Easing.InterpolateFloat(startPosition.z, target.z, t, toSequenceSeleectEaseZ, toSequenceSelectFunc, 0, 2);

            mainCamera.transform.position = new Vector3(startPosition.x, tempY, tempZ);
            
            t += rate * Time.deltaTime;

            yield return null;
        }
        mainCamera.transform.position = target;
        m_IsMoving = false;
        yield return null;
    }

    /// <summary>
    /// Slerps from the rotation at call time with a linear t and snaps to the target at the end; it
    /// does not touch m_IsMoving.
    /// </summary>
    public IEnumerator SetCameraRotationOverTime(Quaternion targetRotation, float duration)
    {
        float t = 0;
        float rate = 1 / duration;

        Transform camTransform = mainCamera.transform;
        Quaternion start = mainCamera.transform.rotation;

        while (t < 1)
        {
            camTransform.rotation = Quaternion.Slerp(start, targetRotation, t);
            t += rate * Time.deltaTime;
            yield return null;
        }
        camTransform.rotation = targetRotation;
    }

    /// <summary>
    /// Skips the whole change in landscape or while another change runs; otherwise it eases
    /// linearly from the current FOV to fov, and a turn to landscape part way through sets
    /// defaultFOV and stops early. isChangingFOV is cleared on both exits.
    /// </summary>
    public IEnumerator ChangeCameraFOV(float fov, float duration)
    {
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft ||
    Input.deviceOrientation == DeviceOrientation.LandscapeRight || isChangingFOV)
            yield break;

        isChangingFOV = true;

        float t = 0;
        float rate = 1 / duration;

        float startFOV = m_Camera.fieldOfView;

        while (t < 1)
        {
            //If the device orientation changes mid animation, break out of the loop, otherwise we'll be at the endvalue
            if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft ||
                Input.deviceOrientation == DeviceOrientation.LandscapeRight)
            {
                m_Camera.fieldOfView = defaultFOV;
                isChangingFOV = false;
                yield break;
            }
            m_Camera.fieldOfView = Easing.InterpolateFloat(startFOV, fov, t, EasingType.Linear,
                Easing.EaseInFloat, 0, 2);
            
            t += rate * Time.deltaTime;
            
            yield return null;
        }

        m_Camera.fieldOfView = fov;
        isChangingFOV = false;
    }



    #endregion
    
    /// <summary>
    /// Resets the data through SaveLoad, then posts SaveDataResetMessage(true) so that listeners
    /// can update.
    /// </summary>
    public void ResetSaveData()
    {
        SaveLoad.ResetSaveData();
        EventManager.PostMessage(new SaveDataResetMessage(true));
    }

    /// <summary>
    /// Plays through the manager cached in Awake.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        soundManager.PlaySingle(clip, 1f);
    }
}
