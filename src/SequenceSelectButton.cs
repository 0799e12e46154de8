/*
 * Drives one sequence button on the select screen: it starts locked, can be unlocked and relocked,
 * and on press fills a shared stat panel with the sequence's counts and places it near the touch.
 * The panel's own button then plays a sound, fades the screen and loads the sequence after one
 * second. Because the panel is shared among buttons, its lastObj field records which button opened
 * it, and only that button's delayed release hides it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SequenceSelectButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    public Button sequenceButton;
    public Image buttonImage;
    public Image activatedImage;
    public Color startColorButton;
	public GameObject sequenceStatPanel;
	public Text[] statPanelText;
    public Sequence sequenceToLoad = new Sequence();
    public bool activated {
        get;
        private set;
    }

    public SequenceConfig sequenceConfig;
    public AudioClip buttonPressClip;

    void Awake() {
        sequenceButton = GetComponent<Button>();
        // images[0] and images[1] are the first two Image components found on this object and
        // below, inactive ones included, so hierarchy order decides which is the base and which
        // the highlight.
        Image[] images = GetComponentsInChildren<Image>(true);

        buttonImage = images[0];
        activatedImage = images[1];

        activatedImage.raycastTarget = false;

        startColorButton = buttonImage.color;

		statPanelText = sequenceStatPanel.GetComponentsInChildren<Text>(true);
        // Starts locked until the manager calls ActivateButton.
        sequenceButton.interactable = false;
        activated = false;
	}

    public void ActivateButton() {
        // The guard keeps a repeat call from restarting the fades.
        if (activated) {
            return;
        }
        sequenceButton.interactable = true;
        sequenceButton.OnPointerEnter(new PointerEventData(null));

        // Subtracting the current alpha zeroes it, so the highlight starts invisible before it is
        // enabled.
        activatedImage.color = activatedImage.color - new Color(0, 0, 0, activatedImage.color.a);
        activatedImage.gameObject.SetActive(true);
        StartCoroutine(activatedImage.GetComponent<Fade>().FadeOut());
        StartCoroutine(buttonImage.GetComponent<Fade>().FadeOut());

        activated = true;
    }

    public void DeactivateButton() {
        sequenceButton.interactable = false;
        sequenceButton.OnPointerEnter(new PointerEventData(null));

        buttonImage.color = buttonImage.color + new Color(0, 0, 0, startColorButton.a);
        activatedImage.gameObject.SetActive(false);

        activated = false;
    }

    IEnumerator OnSequenceButtonPress ()
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.activationSound);
        ExtendedEvents.EventManager.PostMessage(new ExtendedEvents.FadeScreenMessage(false));
        yield return new WaitForSeconds(1);
        GameManager.instance.LoadSequenceIntoScene(sequenceToLoad);
    }

	public void OnPointerDown(PointerEventData eventData) {
        // The load coroutine also runs on this component, so this cancels a pending load as well
        // as a pending hide.
        StopAllCoroutines();

        SoundManager.instance.PlaySingle(buttonPressClip);

		statPanelText[0].text = "Completed: " + sequenceToLoad.completedPuzzles;
        // With five puzzles and 7 stars this shows Stars: 7/15, three possible per puzzle.
        statPanelText[1].text = "Stars: " + sequenceToLoad.totalStars + string.Format("/{0}", sequenceToLoad.puzzleData.Length * 3);
        statPanelText[2].text = "" + sequenceToLoad.totalThreeStarred + string.Format("/{0}", sequenceToLoad.puzzleData.Length);

        SequenceStatPanel panel = sequenceStatPanel.GetComponent<SequenceStatPanel>();
        panel.lockImage.SetActive(!activated);

        Vector3 pos = new Vector3();
        // Sequence 6 puts the panel 50 px below the press, the others 35 px above it.
        if (sequenceToLoad.sequenceNumber == 6)
        {
            pos = eventData.pressPosition - Vector2.up * 50;
        }
        else
        {
            pos = eventData.pressPosition + Vector2.up * 35;
        }
        
        if (sequenceButton.interactable)
        {
            // Clearing first leaves only this button's load on the shared panel button.
            panel.button.onClick.RemoveAllListeners();
            panel.button.onClick.AddListener(() => {
                StartCoroutine(OnSequenceButtonPress());
            });
            panel.button.interactable = true;
        }
        else
        {
            panel.button.interactable = false;
        }

        panel.panelImage.color = GetComponentInParent<SequenceSelectManager>().popUpColor;

        // Moves and shows the panel only when it is hidden or was opened by another button; x
        // stays at least 50 px from both sides and y between 50 and the screen height.
        if (!sequenceStatPanel.activeSelf || gameObject != sequenceStatPanel.GetComponent<SequenceStatPanel>().lastObj)
        {
            pos = new Vector3(Mathf.Clamp(pos.x, 50, Screen.width - 50), Mathf.Clamp(pos.y, 50, Screen.height), 0);
            sequenceStatPanel.transform.position = pos;
            sequenceStatPanel.SetActive(true);
            sequenceStatPanel.GetComponent<SequenceStatPanel>().lastObj = gameObject;
        }
        
    }

    public void OnPointerUp(PointerEventData eventData) {
        StopAllCoroutines();
        StartCoroutine(DeactivateStatPanel(gameObject));
    }

    public IEnumerator DeactivateStatPanel (GameObject obj) {
        yield return new WaitForSeconds(1.2f);
        if (sequenceStatPanel.activeSelf && (sequenceStatPanel.GetComponent<SequenceStatPanel>().lastObj == obj)) {
            sequenceStatPanel.SetActive(false);
        }
    }
}
