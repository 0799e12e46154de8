/*
 * On each click of this object's Button, flips the active state of every object in toToggleObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ToggleActiveButton : MonoBehaviour
{
    public GameObject[] toToggleObject;

    void Awake() {
        GetComponent<Button>().onClick.AddListener(() => 
        {
            for (int i = 0; i < toToggleObject.Length; i++) {
                toToggleObject[i].SetActive(!toToggleObject[i].activeSelf);
            }
        });
    }
}
