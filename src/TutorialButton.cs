/*
 * Shows a shared info panel while the player presses this button, then hides it a while after
 * release. A press fills the panel's texts and, if another button owns the panel or it is hidden,
 * moves it near the pointer. It then rewires the panel's button to fade out and load levelToLoad.
 * Ownership is tracked in the panel's SequenceStatPanel.lastObj.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ExtendedEvents;

public class TutorialButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public GameObject tutorialPanel;

	public int levelToLoad;

	public Text screenText; 
	public Text screenTextSecondary;
	public string panelText;
	public string panelTextSecondary;
	public int panelFontSize = 16;

	public IEnumerator OnLoadLevel() 
	{
		EventManager.PostMessage<FadeScreenMessage>(new FadeScreenMessage(false, 1));
		// The 1-second wait matches the 1-second fade requested above, so the level loads once the
		// screen is covered.
		yield return new WaitForSeconds(1);
		GameManager.LoadLevel(levelToLoad);
	}

	void DeactivatePanel()
	{
		tutorialPanel.SetActive(false);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Cancels a pending hide from an earlier release on this button, which would otherwise
		// close the panel mid-press.
		StopAllCoroutines();

		SoundManager.instance.PlaySingle(SoundManager.instance.activationSound);

    screenText.fontSize = panelFontSize;
		screenText.text = panelText;
		screenTextSecondary.text = panelTextSecondary;

		Vector3 pos = eventData.position;

		// When this button already owns the open panel, repositioning and rewiring are skipped.
		if (!tutorialPanel.activeSelf || gameObject != (tutorialPanel.GetComponent<SequenceStatPanel>().lastObj))
		{
			tutorialPanel.GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
			// Runtime listeners from the previous owner are cleared first, so the panel's button
			// loads only this button's level.
			tutorialPanel.GetComponentInChildren<Button>(true).onClick.AddListener(() => {StartCoroutine(OnLoadLevel());});
      pos += Vector3.up * 20f;
      // Keeps the panel on screen. On an 800×600 screen a press at (10, 590) becomes (10, 610)
      // after the offset, and is clamped to (50, 500).
      pos = new Vector3(Mathf.Clamp(pos.x, 50, Screen.width - 50), Mathf.Clamp(pos.y, 100, Screen.height - 100));
			tutorialPanel.transform.position = pos;
			tutorialPanel.SetActive(true);
			tutorialPanel.GetComponent<SequenceStatPanel>().lastObj = this.gameObject;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		StopAllCoroutines();
		StartCoroutine(DeactivateStatPanel(gameObject));
	}

	public IEnumerator DeactivateStatPanel(GameObject obj)
	{
		yield return new WaitForSeconds(1.2f);
		// Checked after the wait because another button may have taken over the panel in the
		// meantime.
		if (tutorialPanel.activeSelf && tutorialPanel.GetComponent<SequenceStatPanel>().lastObj == obj)
		{
			tutorialPanel.SetActive(false);
		}
	}
}
