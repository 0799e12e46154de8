/*
 * Runs one dimension's sequence select screen. It builds a sorted sequence list from its child
 * buttons, either seeding the saved puzzle list or reattaching saved records, sets nine progress
 * sliders' maxima from the requirement fields and fills them with staggered animations.
 * UpdateButtonActivation checks whether each slider is full to unlock or relock the next sequence
 * button, the bonus sequence and the next dimension. A save-reset message reruns the whole setup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SequenceSelectManager : MonoBehaviour
{

    public delegate void OnSliderFill();

    public SequenceSelectButton[] sequenceSelectButtons;
    /// <summary>
    /// Once sorted by dimensions * 10 + sequenceNumber, the slider sums index it by position,
    /// reading index 0 as the first sequence.
    /// </summary>
    public List<Sequence> m_Sequences;

    public SequenceSelectSlider[] sequenceProgressSliders;
    /// <summary>
    /// Sorted by SequenceSelectSlider's comparer; for k up to 3, position k is the slider whose
    /// fill unlocks the button at index k + 1.
    /// </summary>
    List<SequenceSelectSlider> m_Sliders;

    public Text requirementText;

    public Color popUpColor;

    public GameObject ButtonSevenImage;

    /// <summary>
    /// Sliders 1 to 5 measure, in order, stars of the first two sequences, finished puzzles of the
    /// first three, stars of the first three, then puzzles and stars of the first five; the last
    /// two must both be full to unlock the button at index 5.
    /// </summary>
    public int starRequirement3;
    public int puzzleRequirement4;
    public int starRequirement5;
    public int puzzlesRequirement6;
    public int starRequirement6;
    public int totalStarRequirement;
    public int threeStarredRequirement;

    public float fillDuration = 2;

    public GameObject[] whiteButtons;

    /// <summary>
    /// Maximum of slider 0, which counts finished puzzles in the first sequence; the default 5 asks
    /// for all five.
    /// </summary>
    public int puzzleRequirement2 = 5;

    /// <summary>
    /// Sums stars over every listed sequence, the bonus one included when present.
    /// </summary>
    public int totalStarsEarned
    {
        get
        {
            int totalStarsEarned = 0;
            foreach (Sequence sequence in m_Sequences)
            {
                totalStarsEarned += sequence.totalStars;
            }

            return totalStarsEarned;
        }
    }

    /// <summary>
    /// Adds each sequence's 0 or 1, giving the number of fully finished sequences.
    /// </summary>
    public int totalComplete
    {
        get
        {
            int total = 0;
            foreach (Sequence sequence in m_Sequences)
            {
                total += sequence.completed;
            }

            return total;
        }
    }

    public int totalThreeStarred
    {
        get
        {
            int total = 0;
            foreach (Sequence sequence in m_Sequences)
            {
                total += sequence.totalThreeStarred;
            }

            return total;
        }
    }

    void Awake()
    {
        // Runs setup once with no reset, then again for each reset message.
        InitSequenceSelect(new ExtendedEvents.SaveDataResetMessage(false));
        ExtendedEvents.EventManager.RegisterListener<ExtendedEvents.SaveDataResetMessage>(InitSequenceSelect);
    }

    void Start()
    {
        // Repeats the unlock check after every object's Awake, so the buttons have set their
        // locked defaults and setup's early return is covered.
        UpdateButtonActivation();
    }

    public void InitSequenceSelect(ExtendedEvents.SaveDataResetMessage message)
    {
        sequenceSelectButtons = GetComponentsInChildren<SequenceSelectButton>();
        m_Sequences = new List<Sequence>();

        // An empty save list means a first run: each button's records are numbered from its config
        // and appended, five per button, as the same objects the puzzles hold, so later star
        // changes land in the save list.
        if (SaveLoad.puzzleInfo.Count == 0)
        {
            foreach (SequenceSelectButton button in sequenceSelectButtons)
            {
                try
                {
                    button.sequenceToLoad.AssignPuzzleData(button.sequenceConfig);
                }
                catch (System.NullReferenceException ex)
                {
                    Debug.Log(ex);
                }
                m_Sequences.Add(button.sequenceToLoad);
                for (int i = 0; i < 5; i++)
                {
                    SaveLoad.puzzleInfo.Add(button.sequenceToLoad.puzzleData[i].info);
                }
            }

            SequenceSelectButton_Final sequenceSevenButton;
            // Unity's object-to-bool check makes this true only when the bonus object has the
            // component.
            if ((sequenceSevenButton = ButtonSevenImage.GetComponent<SequenceSelectButton_Final>()))
            {
                sequenceSevenButton.sequenceToLoad.AssignPuzzleData(sequenceSevenButton.sequenceConfig);
                for (int i = 0; i < 5; i++)
                {
                    SaveLoad.puzzleInfo.Add(sequenceSevenButton.sequenceToLoad.puzzleData[i].info);
                }
            }
        }
        else
        {
            // Later runs reattach each puzzle to its saved record by slot position.
            foreach (SequenceSelectButton button in sequenceSelectButtons)
            {
                button.sequenceToLoad.AssignPuzzleInfo(button.sequenceConfig, SaveLoad.puzzleInfo);
                m_Sequences.Add(button.sequenceToLoad);
            }
        }

        // Runs after seeding too, so the bonus sequence is always wired to its saved entries
        // through the fixed offset 90, and joins the list once.
        SequenceSelectButton_Final finalButton;
        if ((finalButton = ButtonSevenImage.GetComponent<SequenceSelectButton_Final>()))
        {
            finalButton.sequenceToLoad.AssignPuzzleInfo(finalButton.sequenceConfig, SaveLoad.puzzleInfo);
            m_Sequences.Add(finalButton.sequenceToLoad);
        }

        // Sorting makes the fixed indices below follow sequence order rather than hierarchy order.
        m_Sequences.Sort(Sequence.SortSequenceAscending);

        sequenceProgressSliders = GetComponentsInChildren<SequenceSelectSlider>();
        m_Sliders = new List<SequenceSelectSlider>();
        foreach (SequenceSelectSlider slider in sequenceProgressSliders)
        {
            slider.progressSlider.minValue = 0;
            // Every slider shares the one requirement label.
            slider.requirementText = requirementText;
            m_Sliders.Add(slider);
        }

        m_Sliders.Sort(SequenceSelectSlider.SortSequenceSliderAscending);

        m_Sliders[0].progressSlider.maxValue = puzzleRequirement2;
        m_Sliders[1].progressSlider.maxValue = starRequirement3;
        m_Sliders[2].progressSlider.maxValue = puzzleRequirement4;
        m_Sliders[3].progressSlider.maxValue = starRequirement5;
        m_Sliders[4].progressSlider.maxValue = puzzlesRequirement6;
        m_Sliders[5].progressSlider.maxValue = starRequirement6;
        // Slider 6 counts whole sequences, so six finished ones fill it.
        m_Sliders[6].progressSlider.maxValue = 6;
        m_Sliders[7].progressSlider.maxValue = totalStarRequirement;
        m_Sliders[8].progressSlider.maxValue = threeStarredRequirement;

        // Skips the animation when returning from a sequence of this dimension; OnLevelWasLoaded
        // animates that case. A save reset still runs through.
        if (!message.doReset && GameManager.instance.currentSequence.dimensions == m_Sequences[0].dimensions) {
            return;
        }

        StartCoroutine(UpdateProgressSlidersAnimated());
        UpdateButtonActivation();
        if (message.doReset) {
            // A save reset relocks the two higher dimensions, after the check above still saw the
            // old, full sliders.
            GameManager.instance.unlockedDimensions[2] = GameManager.instance.unlockedDimensions[3] = false;
        }
    }

    void UpdateProgressSliders()
    {
        // Sets the values at once; sliders 4 and 5 add onto sliders 2 and 3, so those must be
        // assigned first.
        m_Sliders[0].progressSlider.value = m_Sequences[0].completedPuzzles;
        m_Sliders[1].progressSlider.value = m_Sequences[0].totalStars + m_Sequences[1].totalStars;
        m_Sliders[2].progressSlider.value = m_Sequences[0].completedPuzzles + m_Sequences[1].completedPuzzles + m_Sequences[2].completedPuzzles;
        m_Sliders[3].progressSlider.value = m_Sequences[0].totalStars + m_Sequences[1].totalStars + m_Sequences[2].totalStars;
        m_Sliders[4].progressSlider.value = m_Sliders[2].progressSlider.value + m_Sequences[3].completedPuzzles + m_Sequences[4].completedPuzzles;
        m_Sliders[5].progressSlider.value = m_Sliders[3].progressSlider.value + m_Sequences[3].totalStars + m_Sequences[4].totalStars;
        m_Sliders[6].progressSlider.value = totalComplete;
        m_Sliders[7].progressSlider.value = totalStarsEarned;
        m_Sliders[8].progressSlider.value = totalThreeStarred;
    }

    public System.Collections.IEnumerator UpdateProgressSlidersAnimated()
    {
        // Each fill starts 0.3 s after the previous one, so the last of the nine begins 2.4 s in,
        // and every slider gets UpdateButtonActivation as its callback.
        float waitTime = .3f;
        StartCoroutine(m_Sliders[0].InterpolateSlider(m_Sequences[0].completedPuzzles, UpdateButtonActivation, fillDuration));
        yield return new WaitForSeconds(waitTime);
        StartCoroutine(m_Sliders[1].InterpolateSlider(m_Sequences[0].totalStars + m_Sequences[1].totalStars, UpdateButtonActivation, fillDuration));
        yield return new WaitForSeconds(waitTime);

        // Kept in locals so the targets for sliders 4 and 5 add onto the same sums.
        var firstThreeCompleted = m_Sequences[0].completedPuzzles + m_Sequences[1].completedPuzzles + m_Sequences[2].completedPuzzles;
        StartCoroutine(m_Sliders[2].InterpolateSlider(firstThreeCompleted, UpdateButtonActivation, fillDuration));
        yield return new WaitForSeconds(waitTime);

        var firstThreeStars = m_Sequences[0].totalStars + m_Sequences[1].totalStars + m_Sequences[2].totalStars;
        StartCoroutine(m_Sliders[3].InterpolateSlider(firstThreeStars, UpdateButtonActivation, fillDuration));
        yield return new WaitForSeconds(waitTime);

        StartCoroutine(m_Sliders[4].InterpolateSlider(firstThreeCompleted + m_Sequences[3].completedPuzzles + m_Sequences[4].completedPuzzles, UpdateButtonActivation, fillDuration));
        yield return new WaitForSeconds(waitTime);

        StartCoroutine(m_Sliders[5].InterpolateSlider(firstThreeStars + m_Sequences[3].totalStars + m_Sequences[4].totalStars, UpdateButtonActivation, fillDuration));
        yield return new WaitForSeconds(waitTime);

        StartCoroutine(m_Sliders[6].InterpolateSlider(totalComplete, UpdateButtonActivation, fillDuration));
        yield return new WaitForSeconds(waitTime);

        StartCoroutine(m_Sliders[7].InterpolateSlider(totalStarsEarned, UpdateButtonActivation, fillDuration));
        yield return new WaitForSeconds(waitTime);

        StartCoroutine(m_Sliders[8].InterpolateSlider(totalThreeStarred, UpdateButtonActivation, fillDuration));       
    }

    public void UpdateButtonActivation()
    {


        // The first button depends only on the dimension flag: dimension 3 reads
        // unlockedDimensions[1].
        if (!sequenceSelectButtons[0].activated)
        {
            if (GameManager.instance.unlockedDimensions[m_Sequences[0].dimensions - 2])
            {
                sequenceSelectButtons[0].ActivateButton();
            }
        }

        // normalizedValue is 1 only when a slider sits at its maximum, so each later button stays
        // unlocked only while its slider is full and is relocked otherwise.
        if (m_Sliders[0].progressSlider.normalizedValue == 1)
        {
            sequenceSelectButtons[1].ActivateButton();
        }
        else if (sequenceSelectButtons[1].activated)
        {
            sequenceSelectButtons[1].DeactivateButton();
        }
        if (m_Sliders[1].progressSlider.normalizedValue == 1)
        {
            sequenceSelectButtons[2].ActivateButton();
        }
        else if (sequenceSelectButtons[2].activated)
        {
            sequenceSelectButtons[2].DeactivateButton();
        }
        if (m_Sliders[2].progressSlider.normalizedValue == 1)
        {
            sequenceSelectButtons[3].ActivateButton();
        }
        else if (sequenceSelectButtons[3].activated)
        {
            sequenceSelectButtons[3].DeactivateButton();
        }
        if (m_Sliders[3].progressSlider.normalizedValue == 1)
        {
            sequenceSelectButtons[4].ActivateButton();
        }
        else if (sequenceSelectButtons[4].activated)
        {
            sequenceSelectButtons[4].DeactivateButton();
        }
        if (m_Sliders[4].progressSlider.normalizedValue == 1 && m_Sliders[5].progressSlider.normalizedValue == 1)
        {
            sequenceSelectButtons[5].ActivateButton();

            int dims = m_Sequences[0].dimensions;
            // Finishing dimension 3 sets unlockedDimensions[2], the flag that dimension 4's first
            // button reads through dims - 2; an out-of-range index is only logged.
            if (dims < 5)
            {
                try
                {
                    GameManager.instance.unlockedDimensions[dims - 1] = true;
                }
                catch (System.IndexOutOfRangeException)
                {
                    Debug.Log(dims);
                }
            }
        }
        else if (sequenceSelectButtons[5].activated)
        {
            sequenceSelectButtons[5].DeactivateButton();
        }
        if (m_Sliders[6].progressSlider.normalizedValue == 1 &&
            m_Sliders[7].progressSlider.normalizedValue == 1 &&
            m_Sliders[8].progressSlider.normalizedValue == 1)
        {
            // The bonus object appears once sliders 6 to 8 are all full, with its overlay's alpha
            // first zeroed.
            if (!ButtonSevenImage.activeSelf)
            { 
                Fade fade = ButtonSevenImage.GetComponentInChildren<Fade>(true);
                fade.blackScreen.color = fade.blackScreen.color - new Color(0, 0, 0, fade.blackScreen.color.a);
                ButtonSevenImage.SetActive(true);
                StartCoroutine(fade.FadeOut());
            }
        }
        else if (ButtonSevenImage.GetComponent<SequenceSelectButton_Final>().activated && ButtonSevenImage.activeSelf)
        {
            ButtonSevenImage.GetComponent<Button>().interactable = false;
            StartCoroutine(FadeOutDeactivate());
        }
    }

    System.Collections.IEnumerator FadeOutDeactivate()
    {
        var fade = ButtonSevenImage.GetComponent<Fade>();
        // Waits for the fade to finish before hiding, then restores interactable so the button
        // works when shown again.
        yield return StartCoroutine(fade.FadeIn());
        ButtonSevenImage.SetActive(false);
        ButtonSevenImage.GetComponent<Button>().interactable = true;
    }

    void OnEnable()
    {
        try
        {
            // Returning from a sequence of this dimension is animated by OnLevelWasLoaded instead;
            // a null anywhere in this lookup skips the refresh.
            if (GameManager.instance.currentSequence.dimensions == m_Sequences[0].dimensions)
            {
                return;
            }
        }
        catch (System.NullReferenceException)
        {
            return;
        }

        StartCoroutine(UpdateProgressSlidersAnimated());
        UpdateButtonActivation();
    }

    void OnLevelWasLoaded(int level)
    {
        if (GameManager.instance.currentSequence.dimensions == m_Sequences[0].dimensions) {
            // Replaces the listed sequence's puzzle array with the one just played, found by
            // sequence number (sequence 3 goes to index 2), before the sliders re-animate.
            m_Sequences[GameManager.instance.currentSequence.sequenceNumber - 1].puzzleData = GameManager.instance.currentSequence.puzzleData;

            StartCoroutine(UpdateProgressSlidersAnimated());
        }
    }
}
