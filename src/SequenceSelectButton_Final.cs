/*
 * Works like the regular sequence button for the bonus sequence, but counts as unlocked from Awake
 * on, so the lock icon stays hidden and only the Button's interactable flag decides whether the
 * panel can load. It tints the panel a fixed grey, lifts it 25 px above the press and passes true
 * as the extra argument when loading.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SequenceSelectButton_Final : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public Button sequenceButton;
    public Image buttonImage;
    public GameObject sequenceStatPanel;
    public Text[] statPanelText;
    public Sequence sequenceToLoad = new Sequence();
    public bool activated
    {
        get;
        private set;
    }

    public SequenceConfig sequenceConfig;
    public AudioClip buttonPressClip;

    void Awake()
    {
        sequenceButton = GetComponent<Button>();
        Image[] images = GetComponentsInChildren<Image>(true);

        buttonImage = images[0];

        statPanelText = sequenceStatPanel.GetComponentsInChildren<Text>(true);
        // Set here and never cleared, so the manager's fade-out check on activated holds whenever
        // the button is shown.
        activated = true;
    }

    IEnumerator OnSequenceButtonPress()
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.activationSound);
        ExtendedEvents.EventManager.PostMessage(new ExtendedEvents.FadeScreenMessage(false));
        yield return new WaitForSeconds(1);
        GameManager.instance.LoadSequenceIntoScene(sequenceToLoad, true);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Cancels a pending hide and any pending load started from the panel.
        StopAllCoroutines();

        statPanelText[0].text = "Completed: " + sequenceToLoad.completedPuzzles;
        statPanelText[1].text = "Stars: " + sequenceToLoad.totalStars + string.Format("/{0}", sequenceToLoad.puzzleData.Length * 3);
        statPanelText[2].text = "" + sequenceToLoad.totalThreeStarred + string.Format("/{0}", sequenceToLoad.puzzleData.Length);

        SequenceStatPanel panel = sequenceStatPanel.GetComponent<SequenceStatPanel>();
        panel.lockImage.SetActive(!activated);

        Vector3 pos = new Vector3();
        if (sequenceToLoad.sequenceNumber == 6)
        {
            pos = eventData.pressPosition - Vector2.up * 50;
        }
        else
        {
            pos = eventData.pressPosition + Vector2.up * 25;
        }

        // Reads the interactable flag the manager clears during its fade-out and restores
        // afterwards.
        if (sequenceButton.interactable)
        {
            panel.button.onClick.RemoveAllListeners();
            panel.button.onClick.AddListener(() =>
            {
                StartCoroutine(OnSequenceButtonPress());
            });
            panel.button.interactable = true;
        }
        else
        {
            panel.button.interactable = false;
        }

        panel.panelImage.color = new Color(.7f, .7f, .7f, 1f);

        // Same ownership rule as the regular button: it repositions only when the panel is hidden
        // or was opened by another button, kept 50 px from the sides and the bottom.
        if (!sequenceStatPanel.activeSelf || gameObject != sequenceStatPanel.GetComponent<SequenceStatPanel>().lastObj)
        {
            pos = new Vector3(Mathf.Clamp(pos.x, 50, Screen.width - 50), Mathf.Clamp(pos.y, 50, Screen.height), 0);
            sequenceStatPanel.transform.position = pos;
            sequenceStatPanel.SetActive(true);
            sequenceStatPanel.GetComponent<SequenceStatPanel>().lastObj = gameObject;
        }

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        StopAllCoroutines();
        StartCoroutine(DeactivateStatPanel(gameObject));
    }

    /// <summary>
    /// Hides after 1.2 s only if no other button has taken the panel in the meantime.
    /// </summary>
    public IEnumerator DeactivateStatPanel(GameObject obj)
    {
        yield return new WaitForSeconds(1.2f);
        if (sequenceStatPanel.activeSelf && (sequenceStatPanel.GetComponent<SequenceStatPanel>().lastObj == obj))
        {
            sequenceStatPanel.SetActive(false);
        }
    }
}
