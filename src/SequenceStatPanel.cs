/*
 * Holds inspector references to a sequence panel's button, image, lock image and another object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SequenceStatPanel : MonoBehaviour {

	public GameObject lastObj;
	public Button button;
	public Image panelImage;
	public GameObject lockImage;
}
