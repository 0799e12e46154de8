/*
 * Loads a chosen tutorial level when its UI Button is clicked. It starts a music fade unless the
 * menu music is playing and fades the screen out over 1 s. It then loads tutToLoad.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialButton2 : MonoBehaviour {
	public int tutToLoad;

	void Awake()
	{
		// The click handler is attached in code, so the Button must be on this same GameObject.
		GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(OnLoadLevel()); });
	}

	public IEnumerator OnLoadLevel() 
	{
		if (SoundManager.instance.musicSource.clip != SoundManager.instance.menuMusic)
		{
			SoundManager.instance.FadeMusic(-1);
		}
		
		ExtendedEvents.EventManager.PostMessage<ExtendedEvents.FadeScreenMessage>(new ExtendedEvents.FadeScreenMessage(false, 1));
		yield return new WaitForSeconds(1);
		GameManager.LoadLevel(tutToLoad);
	}
}
