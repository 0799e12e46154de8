/*
 * Chooses the touch or keyboard swipe sprite once in Awake, depending on whether the device
 * supports touch.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwipeTutorialSelector : MonoBehaviour {

	public Sprite keyboardImage;
	public Sprite touchImage;

	public Image activeImage;
	// Use this for initialization
	void Awake () {
		activeImage = GetComponent<Image>();
		if (Input.touchSupported) {
			activeImage.sprite = touchImage;
		} else {
			activeImage.sprite = keyboardImage;
		}
	}
}
