using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExtendedEvents;

/// <summary>
/// Runs a level: sets up the sequence's puzzles, counts moves, gives stars when a puzzle is solved,
/// moves on to the next puzzle and serves the HUD's reset buttons.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static int moveCount;

    public HUDUtility hud;
    public GameObject currentContainer;
    public List<GameObject> containerList;
    public float resetRotationDuration = .5f;

    private bool m_FromSequence;

    void Awake()
    {
        // A loaded sequence brings one puzzle per container; a tutorial scene places its own.
        Sequence sequence = GameManager.instance.currentSequence;
        m_FromSequence = sequence.puzzleData.Length > 0 && sequence.puzzleData[0] != null && sequence.puzzleData[0].puzzle;
        if (m_FromSequence)
        {
            containerList = new List<GameObject>();
            foreach (PuzzleData data in sequence.puzzleData)
                containerList.Add(Instantiate(data.puzzle));
        }

        for (int i = 0; i < containerList.Count; i++)
            containerList[i].SetActive(i == 0);
        currentContainer = containerList[0];
        moveCount = 0;

        EventManager.RegisterListener<SolvedPuzzleMessage>(OnPuzzleSolved);
        EventManager.RegisterListener<UpdateTipTextMessage>(ShowNextTip);
        EventManager.RegisterListener<TutorialCompleteMessage>(OnTutorialComplete);
        hud.nextPuzzleButton.onClick.AddListener(NextPuzzle);
        hud.menuButton.onClick.AddListener(BackToMenu);
    }

    void Start()
    {
        EventManager.PostMessage(new BeginPlayMessage());
        StartTip();
    }

    void Update()
    {
        hud.moveCountText.text = moveCount.ToString();
    }

    ContainerController CurrentController()
    {
        return currentContainer.GetComponent<ContainerController>();
    }

    /// <summary>
    /// The current container's tutorial, if it has one, starts when its TipScript is switched on.
    /// </summary>
    void StartTip()
    {
        TipScript tip = currentContainer.GetComponentInChildren<TipScript>(true);
        if (tip)
            tip.enabled = true;
    }

    void ShowNextTip(UpdateTipTextMessage message)
    {
        TipScript tip = currentContainer.GetComponentInChildren<TipScript>(true);
        if (!tip)
            return;
        hud.tipPanel.SetActive(true);
        hud.tipText.text = tip.puzzleTip.GetNextMessage();
    }

    void OnTutorialComplete(TutorialCompleteMessage message)
    {
        hud.tipPanel.SetActive(false);
        OpenWinScreen(0);
    }

    void OnPuzzleSolved(SolvedPuzzleMessage message)
    {
        StartCoroutine(AwardStars());
    }

    /// <summary>
    /// The solving move is counted after the message is posted, so the stars wait until it has
    /// played out.
    /// </summary>
    IEnumerator AwardStars()
    {
        yield return null;
        PlayerController player = currentContainer.GetComponentInChildren<PlayerController>();
        while (player && player.isMoving)
            yield return null;

        int stars = 0;
        if (m_FromSequence)
        {
            PuzzleData data = GameManager.instance.currentSequence.puzzleData[containerList.IndexOf(currentContainer)];
            stars = data.AssignStars(moveCount);
            SaveLoad.Save();
        }
        OpenWinScreen(stars);
    }

    void OpenWinScreen(int stars)
    {
        for (int i = 0; i < hud.stars.Length; i++)
            hud.stars[i].SetActive(i < stars);
        hud.winScreen.SetActive(true);
        for (int i = 0; i < stars && i < hud.stars.Length; i++)
            StartCoroutine(hud.stars[i].GetComponent<StarAwardedAnim>().PlayBounce());
    }

    public void NextPuzzle()
    {
        int next = containerList.IndexOf(currentContainer) + 1;
        hud.winScreen.SetActive(false);
        if (next >= containerList.Count)
            return;

        currentContainer.SetActive(false);
        currentContainer = containerList[next];
        currentContainer.SetActive(true);
        moveCount = 0;
        EventManager.ClearCommandStack();
        EventManager.PostMessage(new SwitchContainersMessage());
        if (hud.puzzleSelect)
            hud.puzzleSelect.SetSelectedImage(next);
        if (hud.tutorialPuzzleSelect)
            hud.tutorialPuzzleSelect.SetSelectedPuzzle(next);
        StartTip();
    }

    public void BackToMenu()
    {
        GameManager.LoadLevel(0);
    }

    public void Undo()
    {
        CurrentController().StartCoroutine(EventManager.ExecuteTopCommand());
    }

    public void ResetToStart()
    {
        ContainerController container = CurrentController();
        container.StartCoroutine(container.ResetRotationOverTime(resetRotationDuration, false));
        container.StartCoroutine(container.ExplosionResetPuzzle(false));
        moveCount = 0;
        EventManager.ClearCommandStack();
    }

    /// <summary>
    /// The stack is cleared here, so from now on it holds the moves made since the checkpoint.
    /// </summary>
    public void SetCheckpoint()
    {
        CurrentController().SetCheckpointPosition();
        EventManager.ClearCommandStack();
    }

    public void ResetToCheckpoint()
    {
        ContainerController container = CurrentController();
        container.StartCoroutine(container.ResetRotationOverTime(resetRotationDuration, true));
        container.StartCoroutine(container.ExplosionResetPuzzle(true));
        container.StartCoroutine(EventManager.ExecuteStack(resetRotationDuration));
    }
}
