/*
 * Holds a GameObject reference in lastObj and has no behaviour of its own.
 */
using UnityEngine;

public class TutorialPopUp : MonoBehaviour {
	public GameObject lastObj;
}
